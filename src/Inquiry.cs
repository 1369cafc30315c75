/*
 * Composes a support inquiry mail: SendButton builds a fixed subject and a body of blank lines, a
 * caution line, then device model, OS, system language and the stored user ID, and opens it as a
 * mailto URL for the device's mail app. BackButton destroys this object.
 */
using UnityEngine;

public class Inquiry : MonoBehaviour {

	// 送り先メールアドレス
	const string MAIL_ADRESS = "support@inquiry.example";
	// 改行文字
	const string NEW_LINE_STRING = "\n";
	// 注意文
	const string CAUTION_STATEMENT = "---以下の内容はそのままで---\n";

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	
	void BackButton()
	{
		Destroy(this.gameObject);
	}
	
	void SendButton()
	{
		// タイトルを設定
		string subject = "猛虎伝説お問い合わせ";

		// 本文の設定
		// 機種名を取得
		string model = SystemInfo.deviceModel;
		
		// シングルトンのゲームインフォを取得
		GameInfo gameInfo = GameInfo.getGameInfo ();
		
		// 次のテキストは、編集不要テキストとしてセット
		string body = NEW_LINE_STRING + NEW_LINE_STRING + CAUTION_STATEMENT + NEW_LINE_STRING;
		body += "Device : " + model + NEW_LINE_STRING;
		body += "OS : " + SystemInfo.operatingSystem + NEW_LINE_STRING;
		body += "Language : " + Application.systemLanguage.ToString() + NEW_LINE_STRING;
		body += "User ID : " + gameInfo.localData.userId;

		// 件名と本文をURLエンコードする
		body = System.Uri.EscapeDataString (body);
		// EscapeDataString turns the body's newlines into %0A and the Japanese subject into UTF-8
		// percent escapes, so both survive as mailto query values.
		subject = System.Uri.EscapeDataString (subject);
		
		// メールを送る
		Application.OpenURL("mailto:" + MAIL_ADRESS + "?subject=" + subject + "&body=" + body);
	}
	
	void BackButton2()
	{
	}
}
