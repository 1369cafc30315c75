// Stand-in for the game server (not the real one).
// The linked client cipher (src/AppEncrypt.cs) imports the engine's namespace but uses nothing
// from it; declaring the namespace empty here lets it compile without the engine.
namespace UnityEngine {
}
