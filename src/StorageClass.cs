/*
 * Stores data under Application.persistentDataPath and in PlayerPrefs, always passing it through
 * AppEncrypt so that only Base64 ciphertext is stored. writeLocalData serializes objects to JSON
 * and readLocalData restores them; both go through writeEncData and readEncData for file access.
 * Stored values can be read back only while AppEncrypt holds the key they were written with.
 */
using UnityEngine;
using System;
using System.IO;

public static class StorageClass {

	/**
	 * ローカルにファイルが存在するかをチェック.
	 * @param path ファイルのパス
	 * @return ファイルの存在確認(true:存在する false:存在しない)
	 */
	public static bool existLocalFile(string path) {
		string adrs = Application.persistentDataPath + "/" + path;
		return File.Exists (adrs);
	}

	/**
	 * データをデバイスに保存.
	 * @param path 保存先のパス
	 * @param data 保存するデータ
	 */
	public static void writeLocalData <T>(string path, T data) {
		string toJson = JsonMapper.ToJson (data);
		StorageClass.writeEncData (path, toJson);
	}

	/**
	 * デバイスからデータを読み込み.
	 * @param path ファイルパス
	 * @return ファイルから読み取ったデータ
	 */
	public static T readLocalData <T>(string path) {
		string toJson = StorageClass.readEncData (path);
		// readEncData returns an empty string when the file is missing, so a missing file throws
		// here rather than returning a default.
		if(string.Empty == toJson) {
			throw new Exception ("Failed to read data.(path=" + path + ")"); 
		}
		return JsonMapper.ToObject <T> (toJson);
	}

	/**
	 * 暗号化を行いデータをデバイスキャッシュに保存.
	 * @param path 保存先のパス
	 * @param saveJson 保存する文字列
	 */
	public static void writeEncData(string path, string saveJson) {
		string encryptSaveJson = AppEncrypt.encrypt (saveJson);
		// CreateText overwrites an existing file but does not create missing folders, so the
		// parent directory of path must already exist.
		FileInfo fi = new FileInfo (Application.persistentDataPath + "/" + path);
		StreamWriter sw = fi.CreateText ();
		sw.Write (encryptSaveJson);
		sw.Flush ();
		sw.Close ();
	}

	/**
	 * 暗号化されたデバイスキャッシュを復号化して読み込み.
	 * @return データ
	 */
	public static string readEncData(string path) {
		string saveJson = string.Empty;
		if (File.Exists (Application.persistentDataPath + "/" + path)) {
			FileInfo fi = new FileInfo (Application.persistentDataPath + "/" + path);
			StreamReader sr = new StreamReader (fi.OpenRead ());
			string encText = sr.ReadToEnd ();
			sr.Close ();
			saveJson = AppEncrypt.decrypt(encText);
		}
		return saveJson;
	}

	public static void setPlayerPrefs(string key, string value) {
		string encryptValue = AppEncrypt.encrypt (value);
		PlayerPrefs.SetString (key, encryptValue);
	}

	public static string getPlayerPrefs(string key) {
		// For a key that was never set, GetString returns an empty string, and that empty string
		// is still passed to decrypt.
		string decryptJson = PlayerPrefs.GetString (key);
		return AppEncrypt.decrypt (decryptJson);
	}
}
