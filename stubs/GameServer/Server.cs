// Stand-in for the game server (not the real one).
// A minimal HTTP/1.1 server on 127.0.0.1 that takes the client's POST
// `.../if.php?action=NAME&env=rel` with one form field `params` (the request JSON encrypted with
// the client's own AppEncrypt), runs the action against the in-memory state and answers the JSON
// encrypted the same way. Requests come through an HTTP proxy setting, so the request target is
// usually absolute-form (http://game.example/...); origin-form works too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer {
	public class Server {
		readonly string stateFile;
		readonly object gate = new object();
		TcpListener listener;
		Thread acceptThread;
		volatile bool running;

		public State State { get; }
		public Master Master { get; }
		/// <summary>Clock used for life recovery; tests may replace it.</summary>
		public Func<DateTime> Clock = () => DateTime.Now;
		/// <summary>Where the one-line-per-request log goes (null = nowhere).</summary>
		public TextWriter Log = Console.Out;

		public Server(string stateFile, string masterFile) {
			this.stateFile = stateFile;
			Master = new Master(masterFile);
			State = (stateFile != null && File.Exists(stateFile)) ? State.Load(stateFile) : new State();
		}

		public int Start(int port) {
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			running = true;
			acceptThread = new Thread(AcceptLoop);
			acceptThread.IsBackground = true;
			acceptThread.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		public void Stop() {
			running = false;
			if (listener != null) {
				listener.Stop();
			}
			if (acceptThread != null) {
				acceptThread.Join(2000);
			}
		}

		void AcceptLoop() {
			while (running) {
				TcpClient client;
				try {
					client = listener.AcceptTcpClient();
				} catch (Exception) {
					if (!running) {
						return;
					}
					continue;
				}
				ThreadPool.QueueUserWorkItem(delegate { Serve(client); });
			}
		}

		/// <summary>Runs one action on the state; the answer is JSON text, or raw bytes for getImg.</summary>
		public Reply Handle(string action, string requestJson) {
			lock (gate) {
				Reply reply;
				try {
					reply = new Actions(this).Run(action, requestJson);
				} catch (Exception e) {
					reply = Reply.Fail("server error: " + e.Message);
				}
				if (reply.Changed && stateFile != null) {
					State.Save(stateFile);
				}
				WriteLog(action + " " + reply.LogText);
				return reply;
			}
		}

		void WriteLog(string line) {
			TextWriter w = Log;
			if (w != null) {
				w.WriteLine(line);
				w.Flush();
			}
		}

		void Serve(TcpClient client) {
			try {
				using (client) {
					client.ReceiveTimeout = 30000;
					NetworkStream stream = client.GetStream();
					string requestLine;
					Dictionary<string, string> headers = ReadHead(stream, out requestLine);
					if (requestLine == null) {
						return;
					}
					string[] parts = requestLine.Split(' ');
					string target = parts.Length > 1 ? parts[1] : "/";

					string expect;
					if (headers.TryGetValue("expect", out expect) && expect.Trim().ToLowerInvariant() == "100-continue") {
						byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
						stream.Write(cont, 0, cont.Length);
					}
					byte[] body = ReadBody(stream, headers);

					string query = "";
					int q = target.IndexOf('?');
					if (q >= 0) {
						query = target.Substring(q + 1);
					}
					Dictionary<string, string> args = ParseForm(query);
					string contentType;
					headers.TryGetValue("content-type", out contentType);
					if (contentType == null || contentType.IndexOf("multipart", StringComparison.OrdinalIgnoreCase) < 0) {
						foreach (KeyValuePair<string, string> kv in ParseForm(Encoding.UTF8.GetString(body))) {
							args[kv.Key] = kv.Value;
						}
					}

					string action;
					args.TryGetValue("action", out action);
					string param;
					args.TryGetValue("params", out param);
					if (param == null) {
						param = "";
					}

					// The client encrypts every request; a plain one is answered plainly.
					bool encrypted = false;
					string requestJson = param;
					if (param.Length > 0) {
						try {
							requestJson = AppEncrypt.decrypt(param.Replace(' ', '+')).Trim('\0');
							encrypted = true;
						} catch (Exception) {
							requestJson = param;
						}
					}

					if (string.IsNullOrEmpty(action)) {
						WriteLog("(no action) " + requestLine);
						Respond(stream, "404 Not Found", "text/plain", Encoding.UTF8.GetBytes("no action"));
						return;
					}

					Reply reply = Handle(action, requestJson);
					if (reply.Unknown) {
						Respond(stream, "404 Not Found", "text/plain", Encoding.UTF8.GetBytes("unknown action " + action));
					} else if (reply.Bytes != null) {
						Respond(stream, "200 OK", reply.ContentType, reply.Bytes);
					} else {
						string text = encrypted ? AppEncrypt.encrypt(reply.Text) : reply.Text;
						Respond(stream, "200 OK", "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
					}
				}
			} catch (Exception e) {
				WriteLog("(connection error) " + e.Message);
			}
		}

		static Dictionary<string, string> ReadHead(Stream stream, out string requestLine) {
			Dictionary<string, string> headers = new Dictionary<string, string>();
			requestLine = ReadLine(stream);
			while (requestLine != null && requestLine.Length == 0) {
				requestLine = ReadLine(stream);
			}
			if (requestLine == null) {
				return headers;
			}
			string line;
			while ((line = ReadLine(stream)) != null && line.Length > 0) {
				int c = line.IndexOf(':');
				if (c > 0) {
					headers[line.Substring(0, c).Trim().ToLowerInvariant()] = line.Substring(c + 1).Trim();
				}
			}
			return headers;
		}

		static string ReadLine(Stream stream) {
			List<byte> bytes = new List<byte>();
			while (true) {
				int b = stream.ReadByte();
				if (b < 0) {
					return bytes.Count > 0 ? Encoding.ASCII.GetString(bytes.ToArray()) : null;
				}
				if (b == '\n') {
					break;
				}
				if (b != '\r') {
					bytes.Add((byte)b);
				}
			}
			return Encoding.ASCII.GetString(bytes.ToArray());
		}

		static byte[] ReadBody(Stream stream, Dictionary<string, string> headers) {
			string te;
			if (headers.TryGetValue("transfer-encoding", out te) && te.ToLowerInvariant().Contains("chunked")) {
				MemoryStream all = new MemoryStream();
				while (true) {
					string sizeLine = ReadLine(stream);
					if (sizeLine == null) {
						break;
					}
					int semi = sizeLine.IndexOf(';');
					if (semi >= 0) {
						sizeLine = sizeLine.Substring(0, semi);
					}
					int size = Convert.ToInt32(sizeLine.Trim(), 16);
					if (size == 0) {
						while (!string.IsNullOrEmpty(ReadLine(stream))) {
						}
						break;
					}
					byte[] chunk = ReadExact(stream, size);
					all.Write(chunk, 0, chunk.Length);
					ReadLine(stream);
				}
				return all.ToArray();
			}
			string len;
			int n;
			if (headers.TryGetValue("content-length", out len) && int.TryParse(len.Trim(), out n) && n > 0) {
				return ReadExact(stream, n);
			}
			return new byte[0];
		}

		static byte[] ReadExact(Stream stream, int n) {
			byte[] buf = new byte[n];
			int got = 0;
			while (got < n) {
				int r = stream.Read(buf, got, n - got);
				if (r <= 0) {
					break;
				}
				got += r;
			}
			if (got < n) {
				Array.Resize(ref buf, got);
			}
			return buf;
		}

		static Dictionary<string, string> ParseForm(string text) {
			Dictionary<string, string> result = new Dictionary<string, string>();
			foreach (string pair in text.Split('&')) {
				if (pair.Length == 0) {
					continue;
				}
				int eq = pair.IndexOf('=');
				string key = eq >= 0 ? pair.Substring(0, eq) : pair;
				string value = eq >= 0 ? pair.Substring(eq + 1) : "";
				result[UrlDecode(key)] = UrlDecode(value);
			}
			return result;
		}

		static string UrlDecode(string s) {
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}

		static void Respond(Stream stream, string status, string contentType, byte[] body) {
			string head = "HTTP/1.1 " + status + "\r\n"
				+ "Content-Type: " + contentType + "\r\n"
				+ "Content-Length: " + body.Length + "\r\n"
				+ "Connection: close\r\n\r\n";
			byte[] h = Encoding.ASCII.GetBytes(head);
			stream.Write(h, 0, h.Length);
			stream.Write(body, 0, body.Length);
			stream.Flush();
		}
	}

	/// <summary>What an action answers: JSON text (encrypted on the way out) or raw bytes.</summary>
	public class Reply {
		public string Text;
		public byte[] Bytes;
		public string ContentType;
		public bool Changed;
		public bool Unknown;
		public string LogText = "ok";

		/// <summary>The literal body `false`, which several client sites accept as "nothing".</summary>
		public static Reply False(string why) {
			return new Reply { Text = "false", LogText = "false: " + why };
		}

		/// <summary>A refusal: {"result":0,"errmsg":...} (key name given for upStageClear's "Result").</summary>
		public static Reply Fail(string errmsg, string resultKey = "result") {
			LitJson.JsonData o = GameServer.Json.Obj();
			o[resultKey] = 0;
			o["errmsg"] = errmsg;
			return new Reply { Text = o.ToJson(), LogText = "refused: " + errmsg };
		}
	}

	public static class Program {
		public static int Main(string[] args) {
			if (args.Length < 2) {
				Console.Error.WriteLine("usage: GameServer.exe PORT STATEFILE [MASTERFILE]");
				return 2;
			}
			int port = int.Parse(args[0]);
			string stateFile = args[1];
			string masterFile = args.Length > 2 ? args[2]
				: Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "master.json");
			Server server = new Server(stateFile, masterFile);
			int bound = server.Start(port);
			Console.WriteLine("listening 127.0.0.1:" + bound);
			Console.Out.Flush();
			// Runs until standard input closes (or the process is killed).
			while (Console.In.ReadLine() != null) {
			}
			server.Stop();
			return 0;
		}
	}
}
