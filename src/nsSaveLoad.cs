/*
 * Saves objects as XML text files in a Data folder under Application.persistentDataPath on Android
 * or Application.dataPath elsewhere. Save serializes with XmlSerializer and, when asked, encrypts
 * the XML with Rijndael (AES) and Base64-encodes it before writing. Load reverses those steps, so
 * a file must be loaded with the same _isEncrypt value and Type it was saved with. A separate pair
 * of private methods writes and reads DES-encrypted streams directly.
 */
using System;
using System.IO;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Text;

namespace GALVETIX{	
	public class nsSaveLoad : nsSingleton<nsSaveLoad>{
		/// <summary>
		/// DES takes an 8-byte key and IV, so this string must encode to exactly 8 ASCII bytes or
		/// the constructor throws.
		/// </summary>
		private readonly string SECRET_KEY = "CHANGEME";
		private DESCryptoServiceProvider cryptoProvider = null;
		private string path = null;

		public nsSaveLoad(){
			cryptoProvider = new DESCryptoServiceProvider();
			cryptoProvider.Key = Encoding.ASCII.GetBytes(SECRET_KEY);
			cryptoProvider.IV = Encoding.ASCII.GetBytes(SECRET_KEY);
			
			if(Application.platform == RuntimePlatform.Android){
							
				/* Android 리드/라이트 가능경로 */
				path = Application.persistentDataPath;			//Android
				
			}else{ path = Application.dataPath; }
		}
		
		public void Save(string _fileName, object _object, Type type, bool _isEncrypt = false){
			if(_isEncrypt.Equals(false)){
				string lvResult;
				lvResult = SerializeObject(_object, type);
				
				CreateXML(_fileName, lvResult);
			}else{
				string lvResult, lvNewResult;
				
				lvResult = SerializeObject(_object, type);
				// The encrypted file holds Base64 text, not XML, so Load must pass _isEncrypt true
				// to read it back.
				lvNewResult = EncryptData256(lvResult);
				
				CreateXML(_fileName, lvNewResult);
			}
		}
		
		public object Load(string _fileName, Type type, bool _isEncrypt = false){
			if(_isEncrypt.Equals(false)){
				string result = LoadXML(_fileName);
				
				// XmlSerializer throws InvalidOperationException if the text is not XML matching
				// type.
				return DeserializeObject(result, type);
			}else{
				string loadXML = LoadXML(_fileName);
				string result = DecryptData256(loadXML);

				return DeserializeObject(result, type);
			}
		}

		#region Call Methods
		//** Byte to String~!
		private String UTF8ByteArrayToString(Byte[] characters)  
		{        
			UTF8Encoding encoding = new UTF8Encoding(); 
			return encoding.GetString(characters);
		}
		
		//** String to Byte~!
		private Byte[] StringToUTF8ByteArray(String pXmlString)  
		{
			UTF8Encoding encoding = new UTF8Encoding();
			return encoding.GetBytes(pXmlString);
		}
	
		//** Object~! To XML
		private String SerializeObject(object pObject, Type type)
		{
			String XmlizedString = null;
			MemoryStream memoryStream = new MemoryStream();
			XmlSerializer xs = new XmlSerializer(type);
			XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
			xs.Serialize(xmlTextWriter, pObject);
			memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
			XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
			
			return XmlizedString;
		}
		
		//** XML ~! To Object
		private object DeserializeObject(String pXmlizedString, Type type)
		{
			XmlSerializer xs = new XmlSerializer(type);
			MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
			
			return xs.Deserialize(memoryStream);
		}


		/// <summary>
		/// Each path is built as path + /Data/ + file name. The Data folder must already exist,
		/// because CreateText throws DirectoryNotFoundException otherwise and overwrites any
		/// existing file.
		/// </summary>
		private void CreateXML(string _fileName, string _data){
			StringBuilder sb = new StringBuilder(path);
			sb.Append("/Data/"); sb.Append(_fileName);
			FileInfo info = new FileInfo(sb.ToString());
			StreamWriter sw = info.CreateText();
			
			sw.Write(_data);
			sw.Close();
		}
		
		private string LoadXML(string _fileName){
			StringBuilder sb = new StringBuilder(path);
			sb.Append("/Data/"); sb.Append(_fileName);
			// Throws FileNotFoundException when the file does not exist.
			StreamReader sr = File.OpenText(sb.ToString());
			
			string result = sr.ReadToEnd();
			sr.Close();
				
			return result;
		}

		private void SerializeEncryptObject(string _fileName, object obj, Type type){
			StringBuilder sb = new StringBuilder(path);
			sb.Append("/Data/"); sb.Append(_fileName);

			// FileMode.Create truncates any existing file. The stream chain runs file, DES
			// encryptor, UTF-8 writer, so the XML text is encrypted as it is written.
			using(FileStream fileStream = File.Open(sb.ToString(), FileMode.Create, FileAccess.Write, FileShare.None)){
				using(CryptoStream cryptStream = new CryptoStream(fileStream, cryptoProvider.CreateEncryptor(), CryptoStreamMode.Write)){
					using(StreamWriter writer = new StreamWriter(cryptStream, Encoding.UTF8)){
						try{
							XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
							// An empty prefix and namespace pair stops XmlSerializer from adding
							// its default xsi and xsd declarations to the root element.
							namespaces.Add(string.Empty, string.Empty);

							XmlSerializer x = new XmlSerializer(type);
							x.Serialize(writer, obj, namespaces);
						}catch(Exception ex){
							Debug.LogWarning(ex.ToString());
						}finally{
							writer.Close();
							cryptStream.Close();
							fileStream.Close();
						}	
					}
				}	
			}	
		}
		
		private string LoadXMLFromEncryptFile(string _fileName){
			StringBuilder sb = new StringBuilder(path);
			sb.Append("/Data/"); sb.Append(_fileName);

			// A missing file returns an empty string instead of throwing, unlike LoadXML.
			if(File.Exists(sb.ToString()).Equals(false)){
				Debug.LogError(sb.ToString() + " does not exists");
				
				return string.Empty;
			}

			using(FileStream fileStream = File.Open(sb.ToString(), FileMode.Open)){
				using(CryptoStream cryptStream = new CryptoStream(fileStream, cryptoProvider.CreateDecryptor(), CryptoStreamMode.Read)){
					using(StreamReader reader = new StreamReader(cryptStream, Encoding.UTF8)){
						try{
							// Returning inside try still runs finally. A read or padding error is
							// logged and falls through to the empty-string return below.
							return reader.ReadToEnd();
						}catch(Exception ex){
							Debug.LogWarning(ex.ToString());
						}finally{
							reader.Close();
							cryptStream.Close();
							fileStream.Close();
						}	
					}				
				}
			}			
			
			return string.Empty;
		}
		
		public string EncryptData256(string toEncrypt){
			// A 32-byte key selects 256-bit keys; the same literal must appear in DecryptData256.
			byte[] key = Encoding.UTF8.GetBytes("12345678901234567890123456789012");
			byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);
			
			RijndaelManaged rijndael = new RijndaelManaged();
			rijndael.Key = key;
			// ECB mode uses no IV, so equal input always gives equal output. PKCS7 pads the data
			// to the 16-byte block.
			rijndael.Mode = CipherMode.ECB;
			rijndael.Padding = PaddingMode.PKCS7;
			ICryptoTransform cTransform = rijndael.CreateEncryptor();
			byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
			// Base64 turns the binary ciphertext into text so CreateXML can write it with a
			// StreamWriter.
			return Convert.ToBase64String(resultArray, 0, resultArray.Length);
		}
	  
		public string DecryptData256(string toDecrypt){
			byte[] key = Encoding.UTF8.GetBytes("12345678901234567890123456789012");
			// Throws FormatException if the file text is not Base64, for example a file saved
			// without encryption.
			byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);
			
			RijndaelManaged rijndael = new RijndaelManaged();
			rijndael.Key = key;
			rijndael.Mode = CipherMode.ECB;
			rijndael.Padding = PaddingMode.PKCS7;
			
			ICryptoTransform cTransform = rijndael.CreateDecryptor();
			// A wrong key or corrupted data typically throws CryptographicException here when the
			// padding check fails.
			byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
			return Encoding.UTF8.GetString(resultArray);
		}
		
		#endregion
	}
}
