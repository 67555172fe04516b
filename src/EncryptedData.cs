/*
 * Keeps floats, ints and strings in three Hashtables keyed by an int id. When enabled, each value
 * is stored as the Base64 text of its Rijndael-encrypted string form; otherwise it is stored as
 * is. The random IV and key are made once per instance, either by Setup or lazily on the first
 * Encrypt or Decrypt. Update is meant to be called each frame with the elapsed time, and it
 * periodically copies every table into a new Hashtable.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Collections;
using UnityEngine;

	/// <summary>
	/// This is the class that will wrap floats, ints and strings into encrypted data.
	/// </summary>
	public class EncryptedData
	{
	    private float updateTime = 0f;
	
		/// <summary>
		/// IV (k1) and key (k2) as ASCII text. They exist only in this object's memory, so only
		/// this instance can read back its encrypted entries.
		/// </summary>
		private string k1 = string.Empty;
    	private string k2 = string.Empty;
		
		private Rijndael aes;
   	 	private ICryptoTransform aesEncryptor;
	    private ICryptoTransform aesDecryptor;

		// when true: encrypt data on SetFloat to prevent globals reading
		// when false: no data encryption	
		public bool enabled = true;

		// internal data
		private Hashtable hashFloats = new Hashtable();
		private Hashtable hashInts = new Hashtable();
		private Hashtable hashStrings = new Hashtable();
		
		/// <summary>
		/// Setting new keys after the first Encrypt or Decrypt does not affect the cipher, which
		/// keeps the keys it was created with.
		/// </summary>
		public void Setup()
		{
			k1 = RandomString(16);
    		k2 = RandomString(32);
		}
		
	    #region Util methods

	    private string RandomString(int size)
	    {
	        StringBuilder builder = new StringBuilder();
	        {
	            byte[] randomBytes = new byte[size];
	            new RNGCryptoServiceProvider().GetBytes(randomBytes);
	            char ch;
	            for (int i = 0; i < size; i++)
	            {
	                // Each byte is reduced to 0..127, so every char is ASCII and encodes to
	                // exactly one byte. That gives 16 bytes for the IV and 32 for the key: a
	                // 128-bit block and a 256-bit key.
	                ch = System.Convert.ToChar(randomBytes[i] % 128);
	                builder.Append(ch);
	            }
	        }
	        return builder.ToString();
	    }
	    #endregion
	    
	    public void Update(float deltaTime)
	    {
		    float time_expiration = 2; // check every 2 seconds
		    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		    {
		    	time_expiration = 10; // check every 10 seconds
		    }
		    
	        updateTime += deltaTime;
	
	        // Each table is copied into a fresh Hashtable; the stored values are unchanged. The
	        // interval is subtracted rather than reset, so with a 2-second interval, 2.3 seconds
	        // leaves 0.3.
	        if (updateTime > time_expiration)
	        {
	            Hashtable reboundFloats = new Hashtable(hashFloats.Count);
	
	            foreach (DictionaryEntry e in this.hashFloats)
	            {
	                int key = (int)e.Key;
	                object val = e.Value;
	                reboundFloats[key] = val;
	            }
	
	                this.hashFloats = reboundFloats;
	
	
	                Hashtable reboundInts = new Hashtable(hashInts.Count);
	
	            foreach (DictionaryEntry e in this.hashInts)
	            {
	                int key = (int)e.Key;
	                object val = e.Value;
	                reboundInts[key] = val;
	            }
	
	                this.hashInts = reboundInts;
	
	
	                Hashtable reboundStrings = new Hashtable(hashStrings.Count);
	
	            foreach (DictionaryEntry e in this.hashStrings)
	            {
	                int key = (int)e.Key;
	                object val = e.Value;
	                reboundStrings[key] = val;
	            }
	
	                this.hashStrings = reboundStrings;
	                updateTime -= time_expiration;
	        }
	
	    }
	    
	    
		/// <summary>
		/// When enabled, the value is stored as encrypted text of its ToString form; otherwise it
		/// is stored boxed. A getter must run with the same enabled setting, because it casts to
		/// the type that was stored.
		/// </summary>
		public float SetFloat(int id, float val)
		{
			if (!enabled)
			{
				hashFloats[id] = val;
			}
			else
			{
				hashFloats[id] = Encrypt(val.ToString());	
			}
			return val;
		}
		
		public float GetFloat(int id)
		{
			if (!enabled)
			{
				return hashFloats[id]==null ? default(float):(float)hashFloats[id];
			}
			
			// Missing ids and empty strings read as 0. A value that fails to decrypt or parse
			// throws.
			string val = (string) hashFloats[id];
			
			if (val != null && val != string.Empty)
			{
				return float.Parse(Decrypt(val));
			}
			
			return default(float);
		}
		
		public int SetInt(int id, int val)
		{
			if (!enabled)
			{
				hashInts[id] = val;
			}
			else
			{
				hashInts[id] = Encrypt(val.ToString());
			}
			
			return val;
		}
		
		public int GetInt(int id)
		{
			if (!enabled)
			{
				return hashInts[id]==null ? default(int):(int)hashInts[id];
			}
			
			string val = (string) hashInts[id];
			
			if (val != null && val != string.Empty)
			{
				return int.Parse(Decrypt(val));
			}
			
			return default(int);
		}
		
		public string SetString(int id, string val)
		{
			if (!enabled)
			{
				hashStrings[id] = val;
			}
			else
			{
				// A null or empty string encrypts to the empty string, which GetString returns as
				// empty.
				hashStrings[id] = Encrypt(val);
			}
			return val;
		}
		
		public string GetString(int id)
		{
			if (!enabled)
			{
				return hashStrings[id]==null ? string.Empty:(string)hashStrings[id];
			}
			
			string val = (string) hashStrings[id];
			
			if (val != null && val != string.Empty)
			{
				return Decrypt(val);
			}
			
			return string.Empty;
		}
	    
	    #region Rijndael
	
	    private string Encrypt(string data)
	    {
	    	
	        if (data == null || data == string.Empty)
	        {
	            return string.Empty;
	        }
	        if (!enabled)
	            return data;
	        
	        if (this.k1 == string.Empty)
	        	Setup();
	        	
	        // The cipher is created once, on the first Encrypt or Decrypt, and shared by both; a
	        // new encryptor is made on each call.
	        if (aes == null)
	        {
	            aes = Rijndael.Create();
	            aes.Padding = PaddingMode.PKCS7;
	            aes.IV = Encoding.ASCII.GetBytes(k1);
	            aes.Key = Encoding.ASCII.GetBytes(k2);
	        }
	        aesEncryptor = aes.CreateEncryptor();
	
	        // Text goes through UTF-16 bytes, and Decrypt reverses it with the same encoding.
	        byte[] rawBits = Encoding.Unicode.GetBytes(data);
	        MemoryStream memStream = new MemoryStream();
	        CryptoStream cryptoStream = new CryptoStream(memStream, aesEncryptor, CryptoStreamMode.Write);
	        cryptoStream.Write(rawBits, 0, rawBits.Length);
	        cryptoStream.FlushFinalBlock();
	        cryptoStream.Close();
	
	        byte[] encryptedText = memStream.ToArray();
	        memStream.Close();
	 
	        return System.Convert.ToBase64String(encryptedText);
	    }
	
	    private string Decrypt(string data)
	    {
	        if (data == null || data == string.Empty)
	            return string.Empty;
	        if (!enabled)
	            return data;
	        
	        if (k1 == string.Empty)
	        	Setup();
	        	
	        byte[] dataArray = System.Convert.FromBase64String(data);
	        // Input shorter than 8 bytes after Base64 decoding is rejected before decryption.
	        if (dataArray.Length < 8)
	        {
	            throw new ArgumentException("Invalid input data");
	        }
	
	        if (aes == null)
	        {
	            aes = Rijndael.Create();
	            aes.Padding = PaddingMode.PKCS7;
	            aes.IV = Encoding.ASCII.GetBytes(k1);
	            aes.Key = Encoding.ASCII.GetBytes(k2);
	        }
	        aesDecryptor = aes.CreateDecryptor();
	        
	        MemoryStream memStream = new MemoryStream();
	        CryptoStream cryptoStream = new CryptoStream(memStream, aesDecryptor, CryptoStreamMode.Write);
	        cryptoStream.Write(dataArray, 0, dataArray.Length);
	        cryptoStream.FlushFinalBlock();
	        cryptoStream.Close();
	
	        byte[] rawBits = memStream.ToArray();
	        memStream.Close();
	
	        return (Encoding.Unicode.GetString(rawBits));
	    }
		
	    #endregion
	}
