using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

partial class CryptoHelper2
{
    /// <summary>
    /// The keys and IV are static, so every CryptoHelper2 instance shares them. A key set through
    /// one instance is the key that a later new CryptoHelper2() encrypts or decrypts with.
    /// </summary>
    private static byte[] Password_LineSpeed;
    private static byte[] Password_BER;
    private static byte[] iv;
    //funzione di codifica che prende come paramentro la stringa da codificare

    public CryptoHelper2()
    {

    }
    /// <summary>
    /// Returns Base64 of AES-128-CBC ciphertext with PKCS#7 padding. Three ':' are appended first,
    /// so "AB" becomes "AB:::", which is 5 UTF-8 bytes, one 16-byte block and 24 Base64 characters.
    /// </summary>
    public string Encrypt(string value)
    {

        //Aggiungo alla stringa che voglio codificare i caratteri di controllo alla fine
        value += ":" + ":" + ":";


        //qua ci metto come input la stringa da codificare 
        //con aggiunti i caratteri di controllo
        byte[] Encrypted = Encoding.UTF8.GetBytes(value);

        //ciclo di codifica con AES da acronimo Advanced encryption Standard
        //è il cosiddetto standard algoritmo di cd a blocchi di dimensioni fissate a 128bit
        //è uno standard proposto dall'istituto NIST(National Institute of Standard and Tecnology)
        Aes aesAlg = Aes.Create();
        try
        {
            //qui invece fisso i bit di codifica a 128
            aesAlg.KeySize = 128;

            //fissiamo la di cd a blocchi pari sempre a 128
            aesAlg.BlockSize = 128;

            //qui abbiamo il modo di cd cbc sta per cipher block chaining 
            aesAlg.Mode = CipherMode.CBC;


            //questo qui sotto è il riempimento ovvero PKCS#7 che con AES corregge la dimensione 
            //del messaggio da codificare
            //sostanzialmente il padding serve a creare lunghezze standard per i blocchi proprio per la codifica a blocchi.
            aesAlg.Padding = PaddingMode.PKCS7;

            //qui nella prima parte assegnamo la chiave di cd
            aesAlg.Key = Password_BER;

            //ogni processo di cd deve avere un vettore
            aesAlg.IV = iv;//vettore di inizializzazione

            //con questo codice di seguito lanciamo il codificatore di protocollo indicando la chiave e il vettore
            ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
            //a questo punto si è pronti a mandare in esecuzione la codifica

            using (var stream = new MemoryStream())
            {
                using (var writer = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
                {

                    writer.Write(Encrypted, 0, Encrypted.Length);
                    // FlushFinalBlock must run before ToArray, otherwise the padded last block is
                    // not yet in the stream and the ciphertext comes out short.
                    writer.FlushFinalBlock();

                    Encrypted = stream.ToArray();
                }
            }
        }
        finally
        {
            if (aesAlg != null)
                aesAlg.Dispose();
        }

        //restituisce la stringa codificata
        return Convert.ToBase64String(Encrypted);
    }
    /// <summary>
    /// Decrypts with Password_LineSpeed rather than Password_BER, so each direction has its own
    /// key. If anything in the try throws (bad Base64, wrong key or padding), the caller gets the
    /// fallback string from resource 9634 instead of an exception.
    /// </summary>
    public string Decrypt(string encrypted)
    {
        //dichiariamo un array
        byte[] data_to_decrypt = null;

        //e gli restituiamo il corrispondente decodificato
        byte[] Decrypted = null;

        //valore restituito se la decodifica non riesce
        string result = StringResources.LookupString(9634);

        //da qui in poi cominciala decodifica
        try
        {
            //la stringa ricevuta è in base64
            data_to_decrypt = Convert.FromBase64String(encrypted);

            //crea una sessione per decodificare
            //AES ADVANCED ENCRYPTION STANDARD
            using (Aes aesAlg = Aes.Create())
            {
                //qui inizializiamso le variabili con il numero di bit qua sotto 128
                //quindi le lunghezze di blocco sono di 128 bit
                aesAlg.KeySize = 128;
                aesAlg.BlockSize = 16 * 8;
                //qui invece stiamo dicendo di usare il cipher block mode con il riempimento PKSC#7
                aesAlg.Mode = CipherMode.CBC;
                aesAlg.Padding = PaddingMode.PKCS7;
                //qui la chiave
                aesAlg.Key = Password_LineSpeed;
                //qui il vettore iv
                aesAlg.IV = iv;

                //qui cominciamo a decodificare
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
                using (var stream = new MemoryStream(data_to_decrypt))
                {
                    using (var reader = new CryptoStream(stream, decryptor, CryptoStreamMode.Read))
                    {
                        using (var destination = new MemoryStream())
                        {
                            byte[] buffer = new byte[1024];
                            int read;
                            // CryptoStream can return fewer bytes than asked for, so reading until
                            // 0 is what collects the whole plaintext, with padding already
                            // stripped.
                            while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                destination.Write(buffer, 0, read);
                            }

                            Decrypted = destination.ToArray();
                        }
                    }
                }
            }
            //qui il decodificato finale 
            result = Encoding.UTF8.GetString(Decrypted);

            //in conclusione togliamo l'ultimo carattere di controllo
            result = result.Remove(result.Length - 1, 1);
        }
        catch { }

        return result;
    }

    /// <summary>
    /// Works on the first GetInt(29) positions, so s must have at least that many characters or
    /// indexing throws. Each position takes s[i] minus resource 76, wrapping mod 256. If that value
    /// is smaller than the key byte, the key byte is lowered to it; otherwise the key byte goes up
    /// by one, also wrapping past 255. For example, key 10 with ch 7 gives 7, and key 5 with ch 7
    /// gives 6.
    /// </summary>
    public void SetDecryptionKey(string s)
    {
        //qui stiamo impostando le posizioni della chiave di decodifica
        for (int i = 0; i < ResourceAccess.GetInt(29); i += 1)
        {
            byte ch = (byte)((byte)s[i] - ResourceAccess.GetInt(76));
            if (Password_LineSpeed[i] > ch)
            {
                Password_LineSpeed[i] = ch;
            }
            else
            {
                Password_LineSpeed[i] += 1;
            }
        }
    }

    /// <summary>
    /// Each character is picked by a 32-bit random value modulo resource 89. That value must stay
    /// between 1 and the 34 characters of newString, or the modulo or the index throws. The key is
    /// GetInt(29) characters long.
    /// </summary>
    public string GenerateRandomKey()
    {
        //genero una chiave casuale con lettere, numeri e simboli
        string newString="abcdefghi0123lmnop456qr!#stuvz78w9";
        string key = "";
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            byte[] randomBytes = new byte[4];
            for (int i = 0; i < ResourceAccess.GetInt(29); i += 1)
            {
                rng.GetBytes(randomBytes);
                int index = (int)(BitConverter.ToUInt32(randomBytes, 0) % (uint)ResourceAccess.GetInt(89));
                key = key + newString[index].ToString();
            }
        }
        return key;
    }
    //metodo che imposta la chiave di codifica
    public void SetEncryptionKey(string s)
    {
        // Same per-byte update as SetDecryptionKey, but applied to the encryption key
        // Password_BER.
        for (int i = 0; i < ResourceAccess.GetInt(29); i += 1)
        {
            byte ch = (byte)((byte)s[i] - ResourceAccess.GetInt(76));
            if (Password_BER[i] > ch)
            {
                Password_BER[i] = ch;
            }
            else
            {
                Password_BER[i] += 1;
            }
        }
    }

}
