/*
 * Loads encrypted license, option, credit and list files from the application folder, checks that
 * a license belongs to this machine and has not expired, and keeps a local activation record. Each
 * loader reads Base64 text, decrypts it with RabCrypto under one of two keys, then deserializes
 * the JSON into a data object. BuildMachineId derives a 12-character id from WMI hardware serials,
 * and that id is compared with the id stored in the license and activation files. The static
 * LicenseCode and MachineId are set by LoadLicense or GetDaysRemaining, and CheckActivation reads
 * LicenseCode, so one of those must run first. CryptoHelper supplies the text encryption used for
 * the activation file.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using CryptoLib;
using Ixrora;
using Newtonsoft.Json;

internal class LicenseChecker
{
	/// <summary>
	/// Key for the second decryption attempt in the loaders, and the first attempt in
	/// LoadInjectorList.
	/// </summary>
	private string fallbackKey;
	/// <summary>
	/// Key for the first decryption attempt in most loaders.
	/// </summary>
	private string primaryKey;
	private DateTime cutoffDate;

	/// <summary>
	/// When false, LoadLicense, LoadOption and GetDaysRemaining make no second attempt with
	/// fallbackKey after the first one fails.
	/// </summary>
	private bool fallbackEnabled;

	/// <summary>
	/// Index 0 (SHA1) is the only entry the loaders use.
	/// </summary>
	private RSAxParameters.RSAxHashAlgorithm[] hashAlgorithms;

	/// <summary>
	/// These static values are shared by all instances, so a later load overwrites the values an
	/// earlier instance set.
	/// </summary>
	private static string licenseCode;

	private static string machineId;

	private static DateTime expirationDate;

	private string statusMessage;

	public static string LicenseCode
	{
		get
		{
			return licenseCode;
		}
		set
		{
			licenseCode = value;
		}
	}

	public static string MachineId
	{
		get
		{
			return machineId;
		}
		set
		{
			machineId = value;
		}
	}

	public static DateTime ExpirationDate
	{
		get
		{
			return expirationDate;
		}
		set
		{
			expirationDate = value;
		}
	}

	public string StatusMessage
	{
		get
		{
			return statusMessage;
		}
		set
		{
			statusMessage = value;
		}
	}

	public LicenseChecker()
	{
		fallbackKey = "daVexuvrWAF@M/b5";
		primaryKey = "Lorlanor";
	
		fallbackEnabled = true;
		hashAlgorithms = new RSAxParameters.RSAxHashAlgorithm[2]
		{
			RSAxParameters.RSAxHashAlgorithm.SHA1,
			RSAxParameters.RSAxHashAlgorithm.SHA256
		};
		cutoffDate = Convert.ToDateTime("1/24/2024");
		// Days truncates toward zero, so this branch runs only once today is at least two whole
		// days past the cutoff.
		if ((cutoffDate - DateTime.Today).Days < -1)
		{
			fallbackEnabled = false;
			// For a missing file, GetLastWriteTime returns a very early time, so the difference
			// below is large and fallback is enabled again.
			DateTime lastWriteTime = System.IO.File.GetLastWriteTime(AppDomain.CurrentDomain.BaseDirectory + "logpro.txt");
			cutoffDate = Convert.ToDateTime("1/2/2024");
			// Fallback stays disabled only when the log file was last written no more than about
			// one day before the second cutoff, or after it.
			if ((cutoffDate - lastWriteTime).Days <= 1)
			{
				return;
			}
			fallbackEnabled = true;
		}
	}

	/// <summary>
	/// Returns null if the file is missing; on the primary key failing with fallback disabled it
	/// also returns null. An exception in the fallback attempt propagates to the caller.
	/// </summary>
	public DataLicense LoadLicense()
	{
		DataLicense dataLicense = null;
		string text = AppDomain.CurrentDomain.BaseDirectory + "FenlaRia-Ixrora.cfs";
		if (!File.Exists(text))
		{
			return dataLicense;
		}
		string s = File.ReadAllText(text);
		try
		{
			byte[] bytes = new RabCrypto(primaryKey, 178)
			{
				RSAxHashAlgorithm = hashAlgorithms[0]
			}.Decrypt(Convert.FromBase64String(s), false, false);
			dataLicense = (DataLicense)JsonConvert.DeserializeObject<DataLicense>(Encoding.UTF8.GetString(bytes));
			// The statics are set only after a successful decrypt and parse, so a failed load
			// leaves the earlier values in place.
			MachineId = BuildMachineId();
			LicenseCode = dataLicense.Code;
		}
		catch (Exception)
		{
			if (fallbackEnabled)
			{
				byte[] bytes2 = new RabCrypto(fallbackKey, 178)
				{
					RSAxHashAlgorithm = hashAlgorithms[0]
				}.Decrypt(Convert.FromBase64String(s), false, false);
				dataLicense = (DataLicense)JsonConvert.DeserializeObject<DataLicense>(Encoding.UTF8.GetString(bytes2));
				MachineId = BuildMachineId();
				LicenseCode = dataLicense.Code;
			}
		}
		return dataLicense;
	}

	/// <summary>
	/// Same two-key scheme as LoadLicense, but it leaves the static members unchanged.
	/// </summary>
	public DataOption LoadOption()
	{
		DataOption dataOption = null;
		string text = AppDomain.CurrentDomain.BaseDirectory + "config.cfs";
		if (!File.Exists(text))
		{
			return dataOption;
		}
		string text2 = File.ReadAllText(text);
		try
		{
			byte[] bytes = new RabCrypto(primaryKey, 178)
			{
				RSAxHashAlgorithm = hashAlgorithms[0]
			}.Decrypt(Convert.FromBase64String(text2), false, false);
			dataOption = (DataOption)JsonConvert.DeserializeObject<DataOption>(Encoding.UTF8.GetString(bytes));
		}
		catch (Exception)
		{
			if (fallbackEnabled)
			{
				byte[] bytes2 = new RabCrypto(fallbackKey, 178)
				{
					RSAxHashAlgorithm = hashAlgorithms[0]
				}.Decrypt(Convert.FromBase64String(text2), false, false);
				dataOption = (DataOption)JsonConvert.DeserializeObject<DataOption>(Encoding.UTF8.GetString(bytes2));
			}
		}
		return dataOption;
	}

	/// <summary>
	/// Any failure yields null; there is no fallback key here.
	/// </summary>
	public CreditItem LoadCreditItem()
	{
		CreditItem result = null;
		string text = AppDomain.CurrentDomain.BaseDirectory + "credits.cfs";
		if (!File.Exists(text))
		{
			return result;
		}
		string text2 = File.ReadAllText(text);
		try
		{
			byte[] bytes = new RabCrypto(primaryKey, 178)
			{
				RSAxHashAlgorithm = hashAlgorithms[0]
			}.Decrypt(Convert.FromBase64String(text2), false, false);
			result = (CreditItem)JsonConvert.DeserializeObject<CreditItem>(Encoding.UTF8.GetString(bytes));
		}
		catch (Exception)
		{
		}
		return result;
	}

	/// <summary>
	/// Tries fallbackKey first regardless of fallbackEnabled, then primaryKey. A missing file gives
	/// an empty list, and a failure of the second attempt throws.
	/// </summary>
	public InjectorList LoadInjectorList()
	{
		InjectorList result = new InjectorList();
		string text = AppDomain.CurrentDomain.BaseDirectory + "Config.sflv";
		if (!File.Exists(text))
		{
			return result;
		}
		string inputString = File.ReadAllText(text);
		try
		{
			byte[] bytes = new RabCrypto(fallbackKey, 178)
			{
				RSAxHashAlgorithm = hashAlgorithms[0]
			}.Decrypt(Convert.FromBase64String(inputString), false, false);
			result = (InjectorList)JsonConvert.DeserializeObject<InjectorList>(Encoding.UTF8.GetString(bytes));
		}
		catch (Exception)
		{
			byte[] bytes2 = new RabCrypto(primaryKey, 178)
			{
				RSAxHashAlgorithm = hashAlgorithms[0]
			}.Decrypt(Convert.FromBase64String(inputString), false, false);
			result = (InjectorList)JsonConvert.DeserializeObject<InjectorList>(Encoding.UTF8.GetString(bytes2));
		}
		return result;
	}

	public bool IsSystemSupported()
	{
		bool result = false;
		if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "NET.cfs"))
		{
			result = true;
		}
		else
		{
			string[] array = Serializer.AppInfo.FileVersion.ToString().Split('.');
			if (Convert.ToInt16(array[0]) >= 2)
			{
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns whole days left, 4 when the expiry date is today, 0 when expired, or -1 for any
	/// error, lock, mismatch or missing file. StatusMessage explains the 0 and -1 cases.
	/// </summary>
	public int GetDaysRemaining()
	{
		int result = -1;
		string text = AppDomain.CurrentDomain.BaseDirectory + "Uprise.cfs";
		if (File.Exists(text))
		{
			string text2 = File.ReadAllText(text);
			try
			{
				byte[] bytes = new RabCrypto(primaryKey, 178)
				{
					RSAxHashAlgorithm = hashAlgorithms[0]
				}.Decrypt(Convert.FromBase64String(text2), false, false);
				DataLicense dataLicense = (DataLicense)JsonConvert.DeserializeObject<DataLicense>(Encoding.UTF8.GetString(bytes));
				ExpirationDate = dataLicense.ExipedDateLic;
				string currentId = BuildMachineId();
				MachineId = currentId;
				LicenseCode = dataLicense.Code;
				// A license issued for another machine is rejected before any date checks.
				if (currentId == dataLicense.id)
				{
					if (dataLicense.ExipedDateLic > DateTime.Today)
					{
						// Example: an expiry ten days after today's midnight gives 10. An expiry
						// later today also passes this test but gives 0 days.
						result = (dataLicense.ExipedDateLic - DateTime.Today).Days;
					}
					else
					{
						result = (dataLicense.ExipedDateLic - DateTime.Today).Days;
						// An expiry at today's midnight gives 0 days and is mapped to 4. Any past
						// date is negative and counts as expired.
						if (result == 0)
						{
							result = 4;
						}
						else
						{
							StatusMessage = "- licenza scaduta, contattare l'assistenza FenlaRia srl -";
							result = 0;
						}
					}
					// The lock date overrides every result above, even a valid expiry.
					if (dataLicense.DateLockProgram < DateTime.Today)
					{
						StatusMessage = "- application locked please, contact FenlaRia srl customer care -";
						result = -1;
					}
				}
				else
				{
					StatusMessage = "- License Error Please, contact FenlaRia srl customer care -";
					result = -1;
				}
			}
			catch (Exception)
			{
				// With fallback disabled, the result stays -1 and StatusMessage is left unchanged.
				if (fallbackEnabled)
				{
					try
					{
						byte[] bytes2 = new RabCrypto(fallbackKey, 178)
						{
							RSAxHashAlgorithm = hashAlgorithms[0]
						}.Decrypt(Convert.FromBase64String(text2), false, false);
						DataLicense dataLicense2 = (DataLicense)JsonConvert.DeserializeObject<DataLicense>(Encoding.UTF8.GetString(bytes2));
						ExpirationDate = dataLicense2.ExipedDateLic;
						string currentId2 = BuildMachineId();
						MachineId = currentId2;
						LicenseCode = dataLicense2.Code;
						if (currentId2 == dataLicense2.id)
						{
							if (dataLicense2.ExipedDateLic > DateTime.Today)
							{
								result = (dataLicense2.ExipedDateLic - DateTime.Today).Days;
							}
							else
							{
								result = (dataLicense2.ExipedDateLic - DateTime.Today).Days;
								if (result == 0)
								{
									result = 4;
								}
								else
								{
									StatusMessage = "- licenza scaduta, contattare l'assistenza FenlaRia srl -";
									result = 0;
								}
							}
							if (dataLicense2.DateLockProgram < DateTime.Today)
							{
								StatusMessage = "- application locked please, contact FenlaRia srl customer care -";
								result = -1;
							}
						}
						else
						{
							StatusMessage = "- License Error Please, contact FenlaRia srl customer care -";
							result = -1;
						}
					}
					catch (Exception)
					{
						StatusMessage = "- License Error Please, contact FenlaRia srl customer care -";
						result = -1;
					}
				}
			}
		}
		else
		{
			// With no license file, the machine id is placed in StatusMessage.
			StatusMessage = BuildMachineId();
			result = -1;
		}
		return result;
	}

	/// <summary>
	/// Combines the first 6 characters of the board serial with the last 6 characters of a disk
	/// serial. Example: board "ABCDEF123" and disk "xy12" give "XY1200", so the id is
	/// "ABCDEFXY1200".
	/// </summary>
	public string BuildMachineId()
	{
		string text = "";
		try
		{
			ManagementClass managementClass = new ManagementClass("Win32_BaseBoard");
			foreach (ManagementObject instance in managementClass.GetInstances())
			{
				// If several boards are reported, the last one wins.
				text = instance.Properties["SerialNumber"].Value.ToString().ToUpper();
			}
		}
		catch
		{
			text = "Board";
		}
		ArrayList arrayList = new ArrayList();
		ManagementObjectSearcher adapterSearcher = new ManagementObjectSearcher("Select * From Win32_NetworkAdapterConfiguration");
		foreach (ManagementObject item in adapterSearcher.Get())
		{
			try
			{
				DeviceInfo adapter = new DeviceInfo();
				// An adapter whose Description or MacAddress is null throws on ToString. It is
				// logged and left out, so the list can be shorter than the adapter count.
				adapter.DeviceId = item["Description"].ToString();
				adapter.DeviceType = item["MacAddress"].ToString();
				arrayList.Add(adapter);
			}
			catch (Exception ex)
			{
				LoggingSetup.LogError("Network adapter error: " + ex.Message);
			}
		}
		string text2 = "";
		ManagementObjectSearcher diskSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");
		int num = 0;
		foreach (ManagementObject item2 in diskSearcher.Get())
		{
			// Disks are paired by position with adapter entries; a disk beyond the end of the list
			// is skipped, and so is a disk whose paired entry's DeviceType equals the string
			// tested below.
			if (num < arrayList.Count)
			{
				DeviceInfo device = (DeviceInfo)arrayList[num];
				if (device.DeviceType != "3A")
				{
					if (item2["SerialNumber"] == null)
					{
						device.DeviceName = "";
					}
					else
					{
						// Each qualifying disk overwrites the previous one, so the last qualifying
						// disk's serial is used.
						text2 = item2["SerialNumber"].ToString();
					}
				}
			}
			num += 1;
		}
		text2 = text2.ToUpper();
		text2 = text2.Trim();
		// Right-pads with zeros so the final Substring always has six characters to take.
		if (text2.Length < 6)
		{
			int num2 = 6 - text2.Length;
			int num3 = 0;
			while (num3 < num2)
			{
				text2 += "0";
				num3 += 1;
			}
		}
		return text.Substring(0, 6) + text2.Substring(text2.Length - 6, 6);
	}

	/// <summary>
	/// Returns the UserName of the last computer system found. If a read throws, it returns
	/// whatever was collected before, which is "" when the first read fails.
	/// </summary>
	public string GetSerialNumber()
	{
		string text = "";
		try
		{
			ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem");
			foreach (ManagementObject item in searcher.Get())
			{
				text = item["UserName"].ToString();
			}
			return text;
		}
		catch (Exception)
		{
			return text;
		}
	}

	public string ReverseString(string text)
	{
		// Example: "abc" becomes "cba".
		return new string(text.Reverse().ToArray());
	}

	/// <summary>
	/// Treats any successful opening of the page as online, and any exception as offline.
	/// </summary>
	public bool HasInternetConnection()
	{
		try
		{
			using (WebClient webClient = new WebClient())
			{
				using (webClient.OpenRead("http://www.google.com/"))
				{
					return true;
				}
			}
		}
		catch
		{
			return false;
		}
	}

	public bool PingServer()
	{
		Ping ping = new Ping();
		byte[] buffer = new byte[32];
		PingOptions options = new PingOptions();
		try
		{
			// Sends 32 zero bytes with a 100 ms timeout; only a Success status counts.
			PingReply reply = ping.Send("ad.fenlaria.com", 100, buffer, options);
			if (reply != null)
			{
				return reply.Status == IPStatus.Success;
			}
			return false;
		}
		catch (Exception)
		{
			return false;
		}
	}

	/// <summary>
	/// Valid only when the stored machine id and license code match the current ones and neither
	/// stored date is a full day or more after now. A mismatch returns false without re-saving;
	/// only a missing or unreadable file leads to SaveActivation when activate is true.
	/// </summary>
	public bool CheckActivation(bool activate, string code)
	{
		bool result = false;
		string text = AppDomain.CurrentDomain.BaseDirectory + "FenlaRia-Ixrora.dat";
		if (File.Exists(text))
		{
			try
			{
				DataActivation dataActivation = (DataActivation)JsonConvert.DeserializeObject<DataActivation>(CryptoHelper.DecryptText(File.ReadAllText(text)));
				// LicenseCode is the static value, so LoadLicense or GetDaysRemaining must have
				// set it first.
				if (BuildMachineId() == dataActivation.MachineId && LicenseCode == dataActivation.LicenseCode)
				{
					DateTime now = DateTime.Now;
					// Days truncates toward zero, so a stored date two days ahead gives -2 and
					// fails, while one twelve hours ahead gives 0 and passes.
					if ((now - dataActivation.date_activation).Days >= 0 && (now - dataActivation.last_execution).Days >= 0)
					{
						result = true;
					}
				}
			}
			catch (Exception)
			{
				if (activate)
				{
					result = SaveActivation(code);
				}
			}
		}
		else if (activate)
		{
			result = SaveActivation(code);
		}
		return result;
	}

	public bool SaveActivation(string code)
	{
		DateTime dateTime = Serializer.GetWebDate();
		// Year 1 is default(DateTime), which is taken as a failed web date lookup, so nothing is
		// written.
		if (dateTime.Year == 1)
		{
			return false;
		}
		string text = JsonConvert.SerializeObject(new DataActivation
		{
			LicenseCode = code,
			MachineId = BuildMachineId(),
			date_activation = dateTime,
			last_execution = dateTime
		});
		text = CryptoHelper.EncryptText(text);
		System.IO.File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "FenlaRia-Ixrora.dat", text);
		return true;
	}

	/// <summary>
	/// Rewrites last_execution with the local time. Decrypt or parse errors propagate, and only a
	/// missing file returns false.
	/// </summary>
	public bool TouchActivation()
	{
		string text = AppDomain.CurrentDomain.BaseDirectory + "FenlaRia-Ixrora.dat";
		if (!File.Exists(text))
		{
			return false;
		}
		DataActivation dataActivation = (DataActivation)JsonConvert.DeserializeObject<DataActivation>(CryptoHelper.DecryptText(File.ReadAllText(text)));
		DateTime now = DateTime.Now;
		dataActivation.last_execution = now;
		string text2 = JsonConvert.SerializeObject(dataActivation);
		text2 = CryptoHelper.EncryptText(text2);
		File.WriteAllText(text, text2);
		System.Threading.Thread.Sleep(100);
		return true;
	}
}

namespace Ixrora
{
	/// <summary>
	/// Newtonsoft serializes the property names as they stand, so renaming them changes the
	/// activation file format and stops older files from deserializing.
	/// </summary>
	public class DataActivation
	{
		private string licenseCode;

		private string machineId;

		private DateTime dateActivation;

		private DateTime lastExecution;

		public string LicenseCode
		{
			get
			{
				return licenseCode;
			}
			set
			{
				licenseCode = value;
			}
		}

		public string MachineId
		{
			get
			{
				return machineId;
			}
			set
			{
				machineId = value;
			}
		}

		public DateTime date_activation
		{
			get
			{
				return dateActivation;
			}
			set
			{
				dateActivation = value;
			}
		}

		public DateTime last_execution
		{
			get
			{
				return lastExecution;
			}
			set
			{
				lastExecution = value;
			}
		}

		public DataActivation()
		{
		}

		/// <summary>
		/// The first argument becomes LicenseCode and the second becomes MachineId.
		/// </summary>
		public DataActivation(string sn, string id, DateTime date_activation, DateTime last_execution)
		{
			MachineId = id;
			LicenseCode = sn;
			this.date_activation = date_activation;
			this.last_execution = last_execution;
		}
	}
}

internal static partial class CryptoHelper
{
	private static string decryptKey;

	private static string encryptKey;

	private static RSAxParameters.RSAxHashAlgorithm[] hashAlgorithms;

	/// <summary>
	/// Returns null instead of throwing on a CryptographicException; the RSA parameters must be set
	/// by the caller.
	/// </summary>
	private static byte[] RsaEncrypt(byte[] data, RSAParameters parameters, bool useOaep)
	{
		try
		{
			byte[] result;
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
			{
				rsa.ImportParameters(parameters);
				result = rsa.Encrypt(data, useOaep);
			}
			return result;
		}
		catch (CryptographicException ex)
		{
			Console.WriteLine(ex.Message);
			return null;
		}
	}

	/// <summary>
	/// Returns null instead of throwing on a CryptographicException.
	/// </summary>
	private static byte[] RsaDecrypt(byte[] data, RSAParameters parameters, bool useOaep)
	{
		try
		{
			byte[] result;
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
			{
				rsa.ImportParameters(parameters);
				result = rsa.Decrypt(data, useOaep);
			}
			return result;
		}
		catch (CryptographicException ex)
		{
			Console.WriteLine(ex.ToString());
			return null;
		}
	}

	/// <summary>
	/// The public key XML omits the private parts, while the private key XML holds the full key
	/// pair.
	/// </summary>
	public static void GenerateRsaKeys(int keySize, out string publicKey, out string privateKey)
	{
		using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(keySize))
		{
			publicKey = rsa.ToXmlString(false);
			privateKey = rsa.ToXmlString(true);
		}
	}

	/// <summary>
	/// Encrypts with encryptKey and SHA256; DecryptText uses decryptKey, so each key is used in one
	/// direction only.
	/// </summary>
	public static string EncryptText(string text)
	{
		return Convert.ToBase64String(new RabCrypto(encryptKey, 181)
		{
			RSAxHashAlgorithm = hashAlgorithms[1]
		}.Encrypt(Encoding.UTF8.GetBytes(text), true, false));
	}

	public static string DecryptText(string text)
	{
		byte[] bytes = new RabCrypto(decryptKey, 181)
		{
			RSAxHashAlgorithm = hashAlgorithms[1]
		}.Decrypt(Convert.FromBase64String(text), false, false);
		return Encoding.UTF8.GetString(bytes);
	}

	/// <summary>
	/// Encrypts and decrypts a fixed string and discards the result.
	/// </summary>
	public static void ProcessStoredFile()
	{
		DecryptText(EncryptText("att96853032electref"));
	}

	public static void VerifyRoundTrip()
	{
		string text = "att8529349547924";
		string encrypted = Convert.ToBase64String(new RabCrypto(encryptKey, 181)
		{
			RSAxHashAlgorithm = hashAlgorithms[1]
		}.Encrypt(Encoding.UTF8.GetBytes(text), true, false));
		byte[] decrypted = new RabCrypto(decryptKey, 181)
		{
			RSAxHashAlgorithm = hashAlgorithms[1]
		}.Decrypt(Convert.FromBase64String(encrypted), false, false);
		Encoding.UTF8.GetString(decrypted);
	}

	/// <summary>
	/// PBKDF2 from a fixed passphrase and the caller's salt yields 32 key bytes, then the next 16
	/// bytes as the IV, so the order of the two GetBytes calls matters. Rfc2898DeriveBytes rejects
	/// salts shorter than 8 bytes.
	/// </summary>
	public static string EncryptAesString(string plainText, byte[] salt)
	{
		string s = "att65124109168";
		byte[] bytes = Encoding.Unicode.GetBytes(plainText);
		using (Aes aes = Aes.Create())
		{
			Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(s, salt);
			aes.Key = deriveBytes.GetBytes(32);
			aes.IV = deriveBytes.GetBytes(16);
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateEncryptor(), CryptoStreamMode.Write))
				{
					cryptoStream.Write(bytes, 0, bytes.Length);
					cryptoStream.Close();
				}
				return Convert.ToBase64String(memoryStream.ToArray());
			}
		}
	}

	public static string DecryptAesString(string cipherText, byte[] salt)
	{
		string s = "att65124109168";
		// A fixed substring is replaced before Base64 decoding, so the input is altered wherever
		// that substring appears.
		cipherText = cipherText.Replace("I2M+jpLV8P7WB", "Vc1t8v8srefw");
		byte[] array = Convert.FromBase64String(cipherText);
		using (Aes aes = Aes.Create())
		{
			Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(s, salt);
			aes.Key = deriveBytes.GetBytes(32);
			aes.IV = deriveBytes.GetBytes(16);
			using (MemoryStream memoryStream = new MemoryStream())
			{
				CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateDecryptor(), CryptoStreamMode.Write);
				cryptoStream.Write(array, 0, array.Length);
				cryptoStream.Close();
				return Encoding.Unicode.GetString(memoryStream.ToArray());
			}
		}
	}

	/// <summary>
	/// Takes raw bytes and returns the ciphertext bytes with no Base64 step; the key and IV are
	/// derived the same way as in EncryptAesString.
	/// </summary>
	public static byte[] EncryptAesBytes(byte[] data, byte[] salt)
	{
		string s = "att9351033155416";
		Aes aes = Aes.Create();
		Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(s, salt);
		aes.Key = deriveBytes.GetBytes(32);
		aes.IV = deriveBytes.GetBytes(16);
		MemoryStream memoryStream = new MemoryStream();
		CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateEncryptor(), CryptoStreamMode.Write);
		cryptoStream.Write(data, 0, data.Length);
		cryptoStream.Close();
		return memoryStream.ToArray();
	}

	public static byte[] DecryptAesBytes(byte[] data, byte[] salt)
	{
		string s = "att90178541181";
		Aes aes = Aes.Create();
		Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(s, salt);
		aes.Key = deriveBytes.GetBytes(32);
		aes.IV = deriveBytes.GetBytes(16);
		MemoryStream memoryStream = new MemoryStream();
		CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateDecryptor(), CryptoStreamMode.Write);
		cryptoStream.Write(data, 0, data.Length);
		cryptoStream.Close();
		return memoryStream.ToArray();
	}

	/// <summary>
	/// Index 1 (SHA256) is the entry used by EncryptText and DecryptText.
	/// </summary>
	static CryptoHelper()
	{
		decryptKey = "att28014034271";
		encryptKey = "att185129103419";
		RSAxParameters.RSAxHashAlgorithm[] array = new RSAxParameters.RSAxHashAlgorithm[2];
		array[0] = RSAxParameters.RSAxHashAlgorithm.SHA1;
		array[1] = RSAxParameters.RSAxHashAlgorithm.SHA256;
		hashAlgorithms = array;
	}
}

namespace Ixrora
{
	/// <summary>
	/// Plain holder whose snake_case property names are the JSON field names.
	/// </summary>
	public class keyObjet
	{
		private int idKeyType;

		private string keyType;

		private string keySn;

		public int id_key_type
		{
			get
			{
				return idKeyType;
			}
			set
			{
				idKeyType = value;
			}
		}

		public string key_type
		{
			get
			{
				return keyType;
			}
			set
			{
				keyType = value;
			}
		}

		public string key_sn
		{
			get
			{
				return keySn;
			}
			set
			{
				keySn = value;
			}
		}

		public keyObjet()
		{
		}
	}
}

/// <summary>
/// In BuildMachineId, DeviceId holds an adapter Description and DeviceType holds its MAC address.
/// DeviceName is set to "" when the paired disk has no serial.
/// </summary>
internal class DeviceInfo
{
	private string deviceId;

	private string type;

	private string deviceName;

	public string DeviceId
	{
		get
		{
			return deviceId;
		}
		set
		{
			deviceId = value;
		}
	}

	public string DeviceType
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}

	public string DeviceName
	{
		get
		{
			return deviceName;
		}
		set
		{
			deviceName = value;
		}
	}

	public DeviceInfo()
	{
	}
}
