/*
 * Encrypts and decrypts strings for the rest of the program. Text is UTF-8 encoded, encrypted with
 * Rijndael in CBC mode with PKCS7 padding, and returned as Base64; decryption reverses these
 * steps. encrypt and decrypt read the key and IV from static fields, so they always use the pair
 * most recently passed to setPrmKey. Data can be read back only with the pair it was written
 * under. The explicit-key methods create a new cipher object on every call and keep no state of
 * their own.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using System.Security.Cryptography;

public class AppEncrypt {

	/** 暗号化/復号化用キー */
	private const string PRM_KEY = "REPLACE_WITH_32_BYTE_AES_KEY____";

	/** 暗号化/復号化用初期化ベクトル */
	private const string PRM_INIT_VECTOR = "REPLACE_WITH_32_BYTE_AES_IV_____";

	/**
	 * 暗号化/復号化用キー
	 */
	private static string prmKey = AppEncrypt.PRM_KEY;
	
	/**
	 * 暗号化/復号化用初期化ベクトル
	 */
	private static string prmInitVector = AppEncrypt.PRM_INIT_VECTOR;

	/**
	 * 暗号化/復号化キー達を変更.
	 * @param key 暗号化キー
	 * @param iv 初期化ベクトル
	 */
	public void setPrmKey (string key, string iv) {
		// Both fields are static, so this call, though made on an instance, swaps the key and IV
		// for every later encrypt and decrypt in the process, including those for saved files and
		// network payloads; data written under the old pair will no longer decrypt.
		AppEncrypt.prmKey = key;
		AppEncrypt.prmInitVector = iv;
	}

	/*******************************************/

    /**
     * 暗号化/復号化キーを使用して暗号化を行う.
     * @param toEncrypt 暗号化したい文字列
     * @return キーを使用して暗号化された文字列
     */
    public static string encrypt(string toEncrypt) {
        return EncryptAes256(AppEncrypt.prmKey, AppEncrypt.prmInitVector, toEncrypt);
    }

    /**
     * 暗号化/復号化キーを使用して復号化を行う.
     * @param toDecrypt 復号化したい文字列
     * @return キーを使用して復号化された文字列
     */
    public static string decrypt(string toDecrypt) {
        return DecryptAes256(AppEncrypt.prmKey, AppEncrypt.prmInitVector, toDecrypt);
    }       

	/**********************************************************/

    /**
     * 暗号化/復号化キーを使用して暗号化を行う.
     * @param prmKey 暗号化キー
     * @param prmInitVector 初期化ベクトル
     * @param toEncrypt 暗号化したい文字列
     * @return キーを使用して暗号化された文字列
     */
    public static string EncryptAes256(string prmKey, string prmInitVector, string toEncrypt) {
        //AES256暗号化インスタンスの作成
        RijndaelManaged rijndaelManaged = new RijndaelManaged();
        //以下、共通鍵のパディングの設定
        rijndaelManaged.Padding = PaddingMode.PKCS7;//RijndaelManagedが指定する標準のパディング
        rijndaelManaged.Mode = CipherMode.CBC;//共通鍵のチェーンモード
        rijndaelManaged.KeySize = 256;//共通鍵のサイズ(bit)
        // A 256-bit block makes this Rijndael with 32-byte blocks rather than the 16-byte-block
        // AES standard, so ciphertext can only be exchanged with code that uses the same block
        // size.
        rijndaelManaged.BlockSize = 256;//共通鍵の入力ブロックサイズ
        // The key string must UTF-8 encode to exactly 32 bytes, and so must the IV, to match
        // KeySize and BlockSize; other lengths make CreateEncryptor throw, and non-ASCII
        // characters count as several bytes each.
        byte[] key = new byte[]{};//暗号化用キー
        byte[] init = new byte[]{};//暗号化用初期化ベクトル

        //暗号化用キーの文字列のエンコードを行う
        key = Encoding.UTF8.GetBytes(prmKey);

        //暗号化用初期化ベクトル
        init = Encoding.UTF8.GetBytes(prmInitVector);

        //暗号化用のオブジェクトを引数として暗号化を行うためのインスタンスの作成
        ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor(key, init);//共通鍵と初期化ベクトルから、暗号化を行うインスタンスを作成

        //変数toEncrypdの暗号化(メモリストリームを使用)
        MemoryStream memoryStream = new MemoryStream();
        CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

        //暗号化する文字列をバイト列に直し、ストリームに書き込む
        byte[] toEncryptBytes = Encoding.UTF8.GetBytes(toEncrypt);
        // Write only buffers whole blocks. FlushFinalBlock below adds the PKCS7 padding and emits
        // the last block, and without it ToArray would miss that block. Example: the 5 bytes of
        // "hello" get 27 padding bytes to fill one 32-byte block, which becomes a 44-character
        // Base64 string; a 32-byte input gains a whole padding block and yields 64 bytes.
        cryptoStream.Write(toEncryptBytes, 0, toEncryptBytes.Length);

        //暗号化ストリームのフラッシュ後メモリストリームをバイト列にする
        cryptoStream.FlushFinalBlock();
        //暗号化されたデータを取得
        byte[] encryptBytes = memoryStream.ToArray();

        //文字列に戻し、文字コードを直し返却。
        return System.Convert.ToBase64String(encryptBytes);
    }

    /**
     * 暗号化/復号化キーを使用して復号化を行う.
     * @param prmKey 暗号化キー
     * @param prmInitVector 初期化ベクトル
     * @param toDecrypt 復号化したい文字列
     * @return キーを使用して復号化された文字列
     */
	public static string DecryptAes256 (string prmKey, string prmInitVector, string toDecrypt) {
        //AES256暗号化インスタンスの作成
        RijndaelManaged rijndaelManaged = new RijndaelManaged();
        //以下、共通鍵のパディングの設定
        rijndaelManaged.Padding = PaddingMode.PKCS7;//RijndaelManagedが指定する標準のパディング
        rijndaelManaged.Mode = CipherMode.CBC;//共通鍵のチェーンモード
        rijndaelManaged.KeySize = 256;//共通鍵のサイズ(bit)
        // These settings must match EncryptAes256 exactly; a different key, IV, mode or size
        // leaves invalid padding, which usually shows up as a CryptographicException inside the
        // read loop.
        rijndaelManaged.BlockSize = 256;//共通鍵の入力ブロックサイズ

        byte[] key = new byte[]{};//暗号化用キー
        byte[] init = new byte[]{};//暗号化用初期化ベクトル

        //暗号化用キーの文字列のエンコードを行う
        key = Encoding.UTF8.GetBytes(prmKey);

        //暗号化用初期化ベクトル
        init = Encoding.UTF8.GetBytes(prmInitVector);

        //復号化を行うための前工程
        byte[] toDecryptBytes = System.Convert.FromBase64String(toDecrypt);//変数toDecypdを復号化するためにバイト列ごとにして戻す
        // Removing the padding only shrinks the data, so a buffer as long as the ciphertext always
        // holds the plaintext; input that is not valid Base64 has already thrown a FormatException
        // by this point.
        byte[] decrypted = new byte[toDecryptBytes.Length];//復号化を行うためにbyte列の変数を宣言しておく(サイズは暗号化された文字列と同じでよい）

        //復号化用のオブジェクトを引数として復号化を行うためのインスタンスの作成
        //これはHTTPの暗号化された文字列(byte列)の暗号化を解くための復号化用インスタンスの作成。
        ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor(key, init);

        //変数toDecyptのバイト列を復号化(メモリストリームを使用)
        MemoryStream memoryStream = new MemoryStream(toDecryptBytes);
        // Read may return fewer bytes than requested, so the loop keeps reading at offset length
        // until Read returns 0, and only the first length bytes are decoded.
        CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

        //ストリームからの読み込み行い復号化された文字列を取得
        int length = 0, read;
        while ((read = cryptoStream.Read(decrypted, length, decrypted.Length - length)) > 0) length += read;

        //復号化した文字列が入ったバイト列を本来の値に戻し返却。
        return Encoding.UTF8.GetString(decrypted, 0, length);
    }
}
