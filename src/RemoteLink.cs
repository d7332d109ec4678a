using System;
using System.IO;
using System.Text;
using System.Net.Sockets;
using Ixrora;

class RemoteLink
{
    #region const & fields

    private static string fs_ip;
    private static int fi_port;

    private static byte[] key_pelrotor = new byte[10];
    private const int bufLen = 1024;
    private const int timeout = 10000;
    private static byte D, M, h, m, s;
    private static trgdata receivedTarget;

    #endregion const & fields

    /// <summary>
    /// Set the ip and port
    /// </summary>
    public static bool SetServer(string ip, int port)
    {
        if (System.Net.IPAddress.TryParse(ip, out System.Net.IPAddress ipAddress) == true && port <= ResourceAccess.GetInt(37))
        {
            fs_ip = ip;
            fi_port = port;
            return true;
        }
        return false;
    }

    #region Packet methodes

    /// <summary>
    /// Exchanges the time stamp with the server and derives the session key
    /// </summary>
    /// <param name="mess">send msg</param>
    public static string ExchangeTimestamp(string mess)
    {
        string szAnswerString = "empty";
        try
        {
            /// Create a TCPClient and establish a connection
            var client = new TcpClient(fs_ip, fi_port);

            DateTime now = DateTime.Now;
            byte D = (byte)now.Day, M = (byte)now.Month, h = (byte)now.Hour, m = (byte)now.Minute, s = (byte)now.Second;
            string codes = "" + s + "," + mess + "," + D + "," + M + "," + h + "," + m + "," + s;
            string res = CryptoHelper.EncryptText(codes);
            string[] sentFields = codes.Split(',');

            /// Sends data to the serve
            byte[] data = Encoding.ASCII.GetBytes(res);
            NetworkStream stream = client.GetStream();
            stream.ReadTimeout = timeout;
            stream.Write(data, 0, data.Length);

            data = new Byte[bufLen];

            // Read rsponse
            Int32 bytes = stream.Read(data, 0, data.Length);
            res = Encoding.ASCII.GetString(data, 0, bytes);
            szAnswerString = CryptoHelper.DecryptText(res);
            string[] answerFields = szAnswerString.Split(',');

            byte[] answerBytes = new byte[10] { Convert.ToByte(answerFields[0], 16), Convert.ToByte(answerFields[1], 16), Convert.ToByte(answerFields[2], 16), Convert.ToByte(answerFields[3], 16),
                Convert.ToByte(answerFields[4], 16), Convert.ToByte(answerFields[5], 16), Convert.ToByte(answerFields[6], 16), Convert.ToByte(answerFields[7], 16), Convert.ToByte(answerFields[8], 16), Convert.ToByte(answerFields[9], 16)};

            key_pelrotor[0] = (byte)(answerBytes[0] + D);
            key_pelrotor[1] = (byte)(answerBytes[1] - D);
            key_pelrotor[2] = (byte)(answerBytes[2] + M);
            key_pelrotor[3] = (byte)(answerBytes[3] - M);
            key_pelrotor[4] = (byte)(answerBytes[4] + h);
            key_pelrotor[5] = (byte)(answerBytes[5] - h);
            key_pelrotor[6] = (byte)(answerBytes[6] + m);
            key_pelrotor[7] = (byte)(answerBytes[7] - m);
            key_pelrotor[8] = (byte)(answerBytes[8] + s);
            key_pelrotor[9] = (byte)(answerBytes[9] - s);

            szAnswerString = BitConverter.ToString(key_pelrotor);

            // Close everything.
            stream.Close();
            client.Close();
        }
        catch (Exception)
        {
        }

        return (szAnswerString);
    }

    /// <summary>
    /// Encryption function
    /// </summary>
    private static string sendPacket(string sendMess)
    {
        DateTime now = DateTime.Now;
        D = (byte)now.Day; M = (byte)now.Month; h = (byte)now.Hour; m = (byte)now.Minute; s = (byte)now.Second;
        string codes = "" + s + "," + sendMess + "," + D + "," + M + "," + h + "," + m + "," + s;
        return CryptoHelper.EncryptText(codes);
    }

    /// <summary>
    /// Decryption function
    /// </summary>
    private static void recvPacket(Byte[] data, Int32 bytes)
    {
        string res, szAnswerString;
        res = Encoding.ASCII.GetString(data, 0, bytes);
        szAnswerString = CryptoHelper.DecryptText(res);
        string[] answerFields = szAnswerString.Split(',');

        byte[] answerBytes = new byte[10] { Convert.ToByte(answerFields[0], 16), Convert.ToByte(answerFields[1], 16), Convert.ToByte(answerFields[2], 16), Convert.ToByte(answerFields[3], 16),
            Convert.ToByte(answerFields[4], 16), Convert.ToByte(answerFields[5], 16), Convert.ToByte(answerFields[6], 16), Convert.ToByte(answerFields[7], 16), Convert.ToByte(answerFields[8], 16), Convert.ToByte(answerFields[9], 16)};

        key_pelrotor[0] = (byte)(answerBytes[0] + D);
        key_pelrotor[1] = (byte)(answerBytes[1] - D);
        key_pelrotor[2] = (byte)(answerBytes[2] + M);
        key_pelrotor[3] = (byte)(answerBytes[3] - M);
        key_pelrotor[4] = (byte)(answerBytes[4] + h);
        key_pelrotor[5] = (byte)(answerBytes[5] - h);
        key_pelrotor[6] = (byte)(answerBytes[6] + m);
        key_pelrotor[7] = (byte)(answerBytes[7] - m);
        key_pelrotor[8] = (byte)(answerBytes[8] + s);
        key_pelrotor[9] = (byte)(answerBytes[9] - s);
    }

    /// <summary>
    /// Sends a user request and checks the answer
    /// </summary>
    public static string SendCommand(string mess, string user)
    {
        string szAnswerString = "noANSWER";
        try
        {
            var msg = new TargetRecord()
            {
                Name = "UserRequest",
                Description = user,
            };

            /// Create a TCPClient and establish a connection
            var client = new TcpClient(fs_ip, fi_port);
            Byte[] packet = Encoding.ASCII.GetBytes(sendPacket(mess));

            NetworkStream stream = client.GetStream();
            stream.ReadTimeout = timeout;
            stream.Write(packet, 0, packet.Length);
            packet = new byte[bufLen];
            Int32 bytes = stream.Read(packet, 0, packet.Length);

            //receive response
            if (bytes > 0)
            {
                recvPacket(packet, bytes);
                var requestStream = Serializer.ToStream(msg);
                byte[] send = requestStream.ToArray();
                Byte[] data = CryptoHelper.EncryptAesBytes(send, key_pelrotor);

                // Send message 
                stream.Write(data, 0, data.Length);

                // Receive response
                data = new Byte[bufLen];
                bytes = stream.Read(data, 0, data.Length);

                //Decrypt response
                byte[] answerBytes = new byte[bytes];
                Array.Copy(data, 0, answerBytes, 0, bytes);
                byte[] res = CryptoHelper.DecryptAesBytes(answerBytes, key_pelrotor);
                MemoryStream replyStream = new MemoryStream(res);
                var reply = Serializer.FromStream<TestResult>(replyStream);
                if (reply.Result.result == true)
                {
                    szAnswerString = "OK";
                }
                else
                {
                    szAnswerString = "NotGood";
                }

            }
            // Close everything.
            stream.Close();
            client.Close();
        }
        catch (Exception)
        {
        }
        return (szAnswerString);
    }

    /// <summary>
    /// Sends the bench data and receives the target data
    /// </summary>
    public static string SubmitCivilData(string mess, string user, civfam fam, civdata[] civ_data)
    {
        string szAnswerString = "noANSWER";
        try
        {
            /// Create a TCPClient and establish a connection
            var client = new TcpClient(fs_ip, fi_port);
            Byte[] packet = Encoding.ASCII.GetBytes(sendPacket(mess));

            NetworkStream stream = client.GetStream();
            stream.ReadTimeout = timeout;
            stream.Write(packet, 0, packet.Length);
            packet = new byte[bufLen];
            Int32 bytes = stream.Read(packet, 0, packet.Length);

            // Receive response
            if (bytes > 0)
            {
                recvPacket(packet, bytes);
                var msg = new TargetRecord()
                {
                    Name = "recived_data",
                    Description = user,
                    Entries = civ_data,
                    Family = fam
                };

                var requestStream = Serializer.ToStream(msg);
                byte[] send = requestStream.ToArray();
                Byte[] data = CryptoHelper.EncryptAesBytes(send, key_pelrotor);

                // Send message 
                stream.Write(data, 0, data.Length);

                // Receive response
                data = new Byte[ResourceAccess.GetInt(175)];
                bytes = stream.Read(data, 0, data.Length);
                byte[] answerBytes = new byte[bytes];
                Array.Copy(data, 0, answerBytes, 0, bytes);
                byte[] res = CryptoHelper.DecryptAesBytes(answerBytes, key_pelrotor);
                MemoryStream replyStream = new MemoryStream(res);
                var reply = Serializer.FromStream<TestResult>(replyStream);
                if (reply.Result.result == true)
                {
                    szAnswerString = "sendOK";
                    receivedTarget = reply.Target;
                }
                else
                {
                    szAnswerString = "sendBAD";
                }
            }
            // Close everything.
            stream.Close();
            client.Close();
        }
        catch (Exception)
        {
        }

        return (szAnswerString);
    }

    public static trgdata GetTrigger()
    {
        return receivedTarget;
    }

    public static c_result SendResult(string mess, trgdata sdata, civdata[] sciv_data, civfam sfam, int misttest_id)
    {
        string sAnswerString = "noANSWER";
        c_result res = new c_result()
        {
            code = sAnswerString,
        };

        try
        {
            /// Create a TCPClient and establish a connection
            var client = new TcpClient(fs_ip, fi_port);

            Byte[] packet = Encoding.ASCII.GetBytes(sendPacket(mess));

            NetworkStream stream = client.GetStream();
            stream.ReadTimeout = timeout;
            stream.Write(packet, 0, packet.Length);
            packet = new byte[bufLen];
            Int32 bytes = stream.Read(packet, 0, packet.Length);
            // Receive response
            if (bytes > 0)
            {
                recvPacket(packet, bytes);
                /// Preparation packet to encrypt
                var msg = new TargetRecord()
                {
                    Name = "ProvisioningSaveRequest",
                    Target = sdata,
                    Entries = sciv_data,
                    Family = sfam,
                    Index = misttest_id
                };

                var requestStream = Serializer.ToStream(msg);
                byte[] send = requestStream.ToArray();
                Byte[] data = CryptoHelper.EncryptAesBytes(send, key_pelrotor);

                // Send message 
                stream.Write(data, 0, data.Length);

                //Receive response
                data = new Byte[ResourceAccess.GetInt(175)];
                bytes = stream.Read(data, 0, data.Length);
                byte[] answerBytes = new byte[bytes];
                Array.Copy(data, 0, answerBytes, 0, bytes);
                byte[] decrypted = CryptoHelper.DecryptAesBytes(answerBytes, key_pelrotor);
                MemoryStream replyStream = new MemoryStream(decrypted);
                var reply = Serializer.FromStream<TestResult>(replyStream);
                res = reply.Result;
            }
            // Close everything.
            stream.Close();
            client.Close();
        }
        catch (Exception)
        {
        }

        return (res);
    }
    #endregion Packet methodes
}
