/*
 * Generic base that keeps one instance of each derived component type T. Instance returns the
 * cached instance, falling back to a scene search and logging a warning when none exists. Awake
 * registers the first instance and removes any later duplicate.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T> {

	protected static T instance;

	// シングルトン
	public static T Instance {
		get {
			if (instance == null) {
				instance = (T)FindObjectOfType(typeof(T));
				
				if (instance == null) {
					Debug.LogWarning(typeof (T) + "is nothing");
				}
			}
			
			return instance;
		}
	}
	
	//---------------------------------------------------------------------------------
	// 生成処理
	//---------------------------------------------
	protected void Awake () {
		CheckInstance();
	}
	
	//---------------------------------------------------------------------------------
	// 唯一のインスタンスと設定
	//---------------------------------------------
	protected bool CheckInstance() {
		if (instance == null) {
			instance = (T)this;
			return true;
			
		}else if (Instance == this) {
			return true;
			
		}

		// Destroy(this) removes only the duplicate component, not its GameObject.
		Destroy(this);
		return false;
	}
}
