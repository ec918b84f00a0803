/*
 * Encrypts and decrypts data with the Rijndael cipher in its default CBC mode, at three levels:
 * raw bytes with a caller-supplied key and IV, bytes or Base64 text with a password, and whole
 * files streamed in chunks. All the password overloads build their key and IV the same way,
 * through PasswordDeriveBytes with the same fixed salt. So any Encrypt overload pairs with the
 * Decrypt overload of the same shape and the same password. The byte-array overloads taking a key
 * and IV are the core that the byte and text password overloads call, while the file overloads
 * repeat the setup inline so they can stream to disk.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace Galvitix.Core.Utils
{
	internal static class EncryptionUtil
	{
		/// <summary>
		/// Output length is the input rounded up to the next multiple of 16 bytes, with at least
		/// one byte of padding: 20 bytes give 32, and 32 bytes give 48. The key must be 16, 24 or
		/// 32 bytes and the IV 16 bytes, or the setters throw CryptographicException.
		/// </summary>
		public static byte[] Encrypt(byte[] clearData, byte[] key, byte[] iv) 
		{
			// Create a MemoryStream to accept the encrypted bytes 
			MemoryStream ms = new MemoryStream(); 

			// Create a symmetric algorithm. 
			Rijndael alg = Rijndael.Create(); 
			alg.Key = key; 
			alg.IV = iv; 

			// The encryptor writes into ms as data passes through, but the output in ms is not
			// complete until the final block is flushed.
			CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write); 

			cs.Write(clearData, 0, clearData.Length); 
			// Closing flushes the padded last block, so reading ms before this would miss it.
			// MemoryStream.ToArray still works after the CryptoStream has closed ms.
			cs.Close(); 

			byte[] encryptedData = ms.ToArray(); 

			return encryptedData; 
		} 

		/// <summary>
		/// Text round trip: the string is taken as UTF-16 bytes, encrypted with a key and IV from
		/// the password, and returned as Base64. For example, abc is 6 bytes, pads to one 16-byte
		/// block and comes back as 24 Base64 characters.
		/// </summary>
		public static string Encrypt(string clearText, string Password) 
		{ 
			// First we need to turn the input string into a byte array. 
			byte[] clearBytes = Encoding.Unicode.GetBytes(clearText); 

			// Then, we need to turn the password into Key and IV 
			// We are using salt to make it harder to guess our key 
			// using a dictionary attack - 
			// trying to guess a password by enumerating all possible words. 
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, 
				new byte[] {0x00, 0x00, 0x00, 0x00, 0x00,  
							0x00, 0x00, 0x00, 0x00, 0x00,  
							0x00, 0x00, 0x00}); 

			// Now get the key/IV and do the encryption using the function 
			// that accepts byte arrays. 
			// Using PasswordDeriveBytes object we are first getting 
			// 32 bytes for the Key  
			// (the default Rijndael key length is 256bit = 32bytes) 
			// and then 16 bytes for the IV.  
			// IV should always be the block size, which is by default 
			// 16 bytes (128 bit) for Rijndael.  
			// If you are using DES/TripleDES/RC2 the block size is  
			// 8 bytes and so should be the IV size.  
			// You can also read KeySize/BlockSize properties off the  
			// algorithm to find out the sizes.  
			byte[] encryptedData = Encrypt(clearBytes,  
					pdb.GetBytes(32), pdb.GetBytes(16)); 

			// Now we need to turn the resulting byte array into a string.  
			// A common mistake would be to use an Encoding class for that.  
			// It does not work because not all byte values can be  
			// represented by characters.  
			// We are going to be using Base64 encoding that is designed 
			// exactly for what we are trying to do. 
			return Convert.ToBase64String(encryptedData); 

		}  
	  
		// Encrypt a byte array to another byte array using a password. 
		public static byte[] Encrypt(byte[] clearData, string Password) 
		{ 
			// We need to turn the password into Key and IV. 
			// We are using salt to make it harder to guess our key 
			// using a dictionary attack -  
			// trying to guess a password by enumerating all possible words. 
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, 
					new byte[] {0x00, 0x00, 0x00, 0x00, 0x00, 
						0x00, 0x00, 0x00, 0x00, 0x00,  
						0x00, 0x00, 0x00}); 

			// Now get the key/IV and do the encryption using the  
			// function that accepts byte arrays. 
			// Using PasswordDeriveBytes object we are first getting  
			// 32 bytes for the Key  
			// (the default Rijndael key length is 256bit = 32bytes) 
			// and then 16 bytes for the IV.  
			// IV should always be the block size, which is by default 
			// 16 bytes (128 bit) for Rijndael.  
			// If you are using DES/TripleDES/RC2 the block size is  
			// 8 bytes and so should be the IV size. 
			// You can also read KeySize/BlockSize properties off the  
			// algorithm to find out the sizes. 
			return Encrypt(clearData, pdb.GetBytes(32), pdb.GetBytes(16)); 

		} 

		// Encrypt a file into another file using a password 
		public static void Encrypt(string fileIn, 
			string fileOut, string Password) 
		{ 
			// First we are going to open the file streams 
			FileStream fsIn = new FileStream(fileIn,  
				FileMode.Open, FileAccess.Read); 
			// FileMode.Create creates or truncates the output, so an existing file is overwritten
			// before any data is read from the input.
			FileStream fsOut = new FileStream(fileOut,  
				FileMode.Create, FileAccess.Write); 

			// Then we are going to derive a Key and an IV from the 
			// Password and create an algorithm 
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, 
				new byte[]{0x00, 0x00, 0x00, 0x00,  
						0x00, 0x00, 0x00, 0x00,  
						0x00, 0x00, 0x00, 0x00, 0x00}); 

			Rijndael alg = Rijndael.Create(); 

			// The key comes first, then the IV, because each GetBytes call continues the derived
			// stream. The Decrypt overloads must take 32 then 16 bytes in the same order to get
			// the same pair.
			alg.Key = pdb.GetBytes(32); 
			alg.IV = pdb.GetBytes(16); 

			CryptoStream cs = new CryptoStream(fsOut,  
				alg.CreateEncryptor(), CryptoStreamMode.Write); 

			// Now will will initialize a buffer and will be processing  
			// the input file in chunks.  
			// This is done to avoid reading the whole file (which can  
			// be huge) into memory. 
			int bufferLen = 4096; 
			byte[] buffer = new byte[bufferLen]; 
			int bytesRead; 

			// The loop ends after a read returns 0, and that last Write of zero bytes adds
			// nothing. Padding is added only once, when cs is closed, so the output is the whole
			// input rounded up to whole 16-byte blocks.
			do 
			{ 
				// read a chunk of data from the input file 
				bytesRead = fsIn.Read(buffer, 0, bufferLen); 

				// encrypt it 
				cs.Write(buffer, 0, bytesRead); 

			} while(bytesRead != 0); 

			// close everything 
			cs.Close(); // this will also close the unrelying fsOut stream 
			// The input was only read from, so the order in which it is closed does not affect the
			// output.
			fsIn.Close();     
		} 



		// Decrypt a byte array into a byte array using a key and an IV 
		public static byte[] Decrypt(byte[] cipherData,  
						byte[] key, byte[] iv) 
		{ 
			// Create a MemoryStream that is going to accept the 
			// decrypted bytes 
			MemoryStream ms = new MemoryStream(); 

			// Create a symmetric algorithm.  
			// We are going to use Rijndael because it is strong and 
			// available on all platforms. 
			Rijndael alg = Rijndael.Create(); 

			// Now set the key and the IV. 
			// We need the IV (Initialization Vector) because 
			// the algorithm is operating in its default  
			// mode called CBC (Cipher Block Chaining).  
			// The IV is XORed with the first block  
			// of the data before it is encrypted, and then each 
			// encrypted block is XORed with the 
			// following block of plaintext.  
			// This is done to make encryption more secure. 
			// There is also a mode called ECB which does not need an IV, 
			// but it is much less secure. 
			alg.Key = key; 
			// The key and IV must equal those used to encrypt. A mismatch gives wrong bytes, or a
			// CryptographicException about padding when the final block is processed.
			alg.IV = iv; 

			// Create a CryptoStream through which we are going to be 
			// pumping our data.  
			// CryptoStreamMode.Write means that we are going to be 
			// writing data to the stream  
			// and the output will be written in the MemoryStream 
			// we have provided. 
			CryptoStream cs = new CryptoStream(ms, 
				alg.CreateDecryptor(), CryptoStreamMode.Write); 

			// Write the data and make it do the decryption 
			cs.Write(cipherData, 0, cipherData.Length); 

			// Close the crypto stream (or do FlushFinalBlock). 
			// This will tell it that we have done our decryption 
			// and there is no more data coming in,  
			// and it is now a good time to remove the padding  
			// and flush the decrypted data to the underlying 
			// stream. 
			cs.Close(); 

			// Now we can just ask the output stream for the 
			// decrypted bytes. 
			// MemoryStream has a function called ToArray() 
			// that will return the 
			// decrypted output as a byte array. 
			byte[] decryptedData = ms.ToArray(); 


			// The output is the cipher text less its padding: 32 cipher bytes that held 20 data
			// bytes give back 20.
			return decryptedData; 
		} 

		/// <summary>
		/// Inverse of the text Encrypt. The input must be Base64, or FromBase64String throws
		/// FormatException, and the bytes are read back as UTF-16. Only text produced by that
		/// Encrypt with the same password returns the original string.
		/// </summary>
		public static string Decrypt(string cipherText, 
			string Password) 
		{ 
			// First we need to turn the input string into a byte array. 
			// We presume that Base64 encoding was used 
			byte[] cipherBytes = Convert.FromBase64String(cipherText); 

			// Then, we need to turn the password into Key and IV 
			// We are using salt to make it harder to guess our key 
			// using a dictionary attack - 
			// trying to guess a password by enumerating all possible words. 
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, 
				new byte[] {0x00, 0x00, 0x00, 0x00, 0x00,  
					0x00, 0x00, 0x00, 0x00, 0x00,  
					0x00, 0x00, 0x00}); 

			// Now get the key/IV and do the decryption using  
			// the fuction that accepts byte arrays. 
			// Using PasswordDeriveBytes object we are first  
			// getting 32 bytes for the Key  
			// (the default Rijndael key length is 256bit = 32bytes) 
			// and then 16 bytes for the IV.  
			// IV should always be the block size, which is by default 
			// 16 bytes (128 bit) for Rijndael.  
			// If you are using DES/TripleDES/RC2 the block size is  
			// 8 bytes and so should be the IV size. 
			// You can also read KeySize/BlockSize properties off the  
			// algorithm to find out the sizes. 
			byte[] decryptedData = Decrypt(cipherBytes,  
				pdb.GetBytes(32), pdb.GetBytes(16)); 

			// Now we need to turn the resulting byte array into a string. 
			return Encoding.Unicode.GetString(decryptedData); 
		} 


		// Decrypt a byte array using a password 
		public static byte[] Decrypt(byte[] cipherData, 
				string Password) 
		{ 
			// We need to turn the password into Key and IV. 
			// We are using salt to make it harder to guess our key 
			// using a dictionary attack - 
			// trying to guess a password by enumerating all possible words. 
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, 
				new byte[] {0x00, 0x00, 0x00, 0x00,  
						0x00, 0x00, 0x00, 0x00,  
						0x00, 0x00, 0x00, 0x00, 0x00}); 

			// Now get the key/IV and do the Decryption using the  
			// function that accepts byte arrays. 
			// Using PasswordDeriveBytes object we are first getting  
			// 32 bytes for the Key  
			// (the default Rijndael key length is 256bit = 32bytes) 
			// and then 16 bytes for the IV.  
			// IV should always be the block size, which is by default 
			// 16 bytes (128 bit) for Rijndael.  
			// If you are using DES/TripleDES/RC2 the block size is  
			// 8 bytes and so should be the IV size. 
			// You can also read KeySize/BlockSize properties off the  
			// algorithm to find out the sizes. 
			return Decrypt(cipherData, pdb.GetBytes(32), pdb.GetBytes(16)); 
		} 

		// Decrypt a file into another file using a password 
		public static void Decrypt(string fileIn, 
			string fileOut, string Password) 
		{ 
			// First we are going to open the file streams 
			FileStream fsIn = new FileStream(fileIn,  
				FileMode.Open, FileAccess.Read); 
			// The output file is created or truncated before any cipher text is read.
			FileStream fsOut = new FileStream(fileOut,  
				FileMode.Create, FileAccess.Write); 

			// Then we are going to derive a Key and an IV from  
			// the Password and create an algorithm 
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, 
				new byte[] {0x00, 0x00, 0x00, 0x00,  
						0x00, 0x00, 0x00, 0x00,  
						0x00, 0x00, 0x00, 0x00, 0x00}); 

			Rijndael alg = Rijndael.Create(); 

			// Same order as in the file Encrypt, key first and then IV, from an identically built
			// PasswordDeriveBytes, so a file encrypted there decrypts here with the same password.
			alg.Key = pdb.GetBytes(32); 
			alg.IV = pdb.GetBytes(16); 

			// This decrypts in write mode: cipher text goes in and plain text comes out into
			// fsOut.
			CryptoStream cs = new CryptoStream(fsOut, 
				alg.CreateDecryptor(), CryptoStreamMode.Write); 

			// Now will will initialize a buffer and will be  
			// processing the input file in chunks. 
			// This is done to avoid reading the whole file  
			// (which can be huge) into memory. 
			int bufferLen = 4096; 
			byte[] buffer = new byte[bufferLen]; 
			int bytesRead; 

			// Chunks need not line up with 16-byte blocks, because the decryptor holds back the
			// last block until Close so it can strip the padding.
			do 
			{ 
				// read a chunk of data from the input file 
				bytesRead = fsIn.Read(buffer, 0, bufferLen); 

				// decrypt it 
				cs.Write(buffer, 0, bytesRead); 

			} while(bytesRead != 0); 

			// close everything 
			cs.Close(); // this will also close the unrelying fsOut stream 
			fsIn.Close();      
		} 

	}
}
