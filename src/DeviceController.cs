/*
 * Drives a serial-attached credit device and tracks its state in Status and Credits.
 * ValidateExpiry checks the licence date, opens the port and starts a periodic timer.
 * OnDataReceived handles a plain-text session key exchange, then decrypts later frames and
 * dispatches on their first field. The Send methods encrypt outgoing commands with CryptoHelper2,
 * whose keys are static fields, so keys set during the exchange carry over to every new instance.
 * The timer thread and the serial receive thread share fields such as Status, Credits and
 * saveCountdown without locking.
 */
using System;
using Ixrora;
using System.IO.Ports;
using System.Text;
using System.Timers;

class DeviceController
{
    private string expectedSerial;
    private string receivedSerial;
    private DateTime expiryDate;
    private byte status;
    private SerialPort serialPort;
    private SerialPortService serialService;
    private byte[] receiveBuffer;
    private Timer timer;
    private long tickCount;
    private bool portOpen;
    /// <summary>
    /// Starts at a resource default. The timer persists credits only once this differs from that
    /// default.
    /// </summary>
    private ushort credits;
    public string ComPortName;
    /// <summary>
    /// Only ever counted down here. When a tick brings it from 1 to 0, the device is treated as
    /// lost (Status 2).
    /// </summary>
    private int statusTimeout;
    /// <summary>
    /// Set together with pendingMessage so that TakePendingMessage hands each message out once.
    /// </summary>
    private bool messagePending;
    private string pendingMessage;
    /// <summary>
    /// Request flags are set by SendAuthentication and SendSignedRecord. The next credit reply
    /// fills AuthToken or CreditText and clears the flag.
    /// </summary>
    private bool authRequested;
    public string AuthToken;
    private bool creditRequested;
    public string CreditText;
    /// <summary>
    /// Armed to 2 by each numeric credit reply and decremented once per timer tick. The database
    /// insert happens on the tick that reaches 0.
    /// </summary>
    private int saveCountdown;

    public byte Status
    {
        get { return status; }
        set { status = value; }
    }

    public ushort Credits
    {
        get { return credits; }
        set { credits = value; }
    }

    public DeviceController()
    {
        AuthToken = "";
        CreditText = "";
        Credits = (ushort)ResourceAccess.GetInt(37);
    }

    /// <summary>
    /// Returns true only when the expiry date has not passed and the port opened. On failure,
    /// Status explains why and no timer is started.
    /// </summary>
    public bool ValidateExpiry(string serial, DateTime expiry)
    {
        bool result = false;
        expectedSerial = serial;
        LoggingSetup.LogDebug(StringResources.LookupString(8763) + serial + StringResources.LookupString(8737) + expiry.ToString());
        expiryDate = expiry;
        // Compares against today's date at midnight, so an expiry equal to today still passes.
        // Yesterday gives Status 3.
        if (expiry < DateTime.Now.Date)
        {
            Status = 3;
            return result;
        }
        ComPortName = Ixrora.Calibration.curr_calibration.com_cr_port;
        LoggingSetup.LogDebug(StringResources.LookupString(8739) + ComPortName);
        // OpenConnection sets portOpen and may set Status 2. That is why the flag is tested right
        // after it.
        OpenConnection();
        if (!portOpen)
        {
            Status = 2;
            return result;
        }
        LoggingSetup.LogDebug(StringResources.LookupString(8712));
        result = true;
        StartTimer();
        return result;
    }

    /// <summary>
    /// Returns the last message once. A second call without a new SetPendingMessage clears the slot
    /// and returns null.
    /// </summary>
    public string TakePendingMessage()
    {
        if (messagePending)
        {
            messagePending = false;
        }
        else
        {
            pendingMessage = null;
        }
        return pendingMessage;
    }

    private void SetPendingMessage(string message)
    {
        pendingMessage = message;
        messagePending = true;
    }

    public void SendHandshake()
    {
        CryptoHelper2 crypto = new CryptoHelper2();
        string message = crypto.Encrypt(StringResources.LookupString(8950));
        serialService.SendCommand(message);
        LoggingSetup.LogTrace(StringResources.LookupString(8938));
    }

    public void SendEncryptedAck()
    {
        CryptoHelper2 crypto = new CryptoHelper2();
        serialService.SendCommand(crypto.Encrypt(StringResources.LookupString(8924)));
        LoggingSetup.LogTrace(StringResources.LookupString(8912));
    }

    public void SetIdleStatus()
    {
        Status = 3;
    }

    public void SendAuthentication()
    {
        CryptoHelper2 crypto = new CryptoHelper2();
        serialService.SendCommand(crypto.Encrypt(StringResources.LookupString(8896)));
        authRequested = true;
        AuthToken = "";
        LoggingSetup.LogTrace(StringResources.LookupString(8900));
    }

    /// <summary>
    /// Builds prefix, first, separator, second, separator, formatted timestamp, label, third in
    /// that order. It then marks a credit request so that the reply lands in CreditText.
    /// </summary>
    public void SendSignedRecord(string first, string second, string third)
    {
        string[] parts = new string[8];
        parts[0] = StringResources.LookupString(8882);
        parts[1] = first;
        parts[2] = StringResources.LookupString(8887);
        parts[3] = second;
        parts[4] = StringResources.LookupString(8887);
        parts[5] = DateTime.Now.ToString(StringResources.LookupString(8873));
        parts[6] = StringResources.LookupString(8864);
        parts[7] = third;
        string record = string.Concat(parts);
        CryptoHelper2 crypto = new CryptoHelper2();
        serialService.SendCommand(crypto.Encrypt(record));
        creditRequested = true;
        CreditText = "";
        LoggingSetup.LogTrace(StringResources.LookupString(8868) + second);
    }

    private void StartTimer()
    {
        timer = new Timer();
        timer.Elapsed += new ElapsedEventHandler(OnTimerElapsed);
        timer.Interval = ResourceAccess.GetDouble(13);
        timer.Start();
        // tickCount is reset after Start, so a very short interval could already have counted a
        // tick.
        tickCount = 0;
    }

    private void OnTimerElapsed(object sender, EventArgs e)
    {
        tickCount = tickCount + 1;
        if (portOpen)
        {
            // Detects a port closed elsewhere, for example by Disconnect. After this, portOpen
            // stays false and the port checks stop.
            if (!serialService.Port.IsOpen)
            {
                portOpen = false;
                Status = 2;
            }
            if (statusTimeout > 0)
            {
                statusTimeout -= 1;
                if (statusTimeout == 0)
                {
                    Status = 2;
                }
            }
        }
        // Runs whether or not the port is open, so a pending save still completes after
        // disconnection.
        if (Credits != ResourceAccess.GetInt(37) && saveCountdown > 0)
        {
            saveCountdown -= 1;
            if (saveCountdown == 0)
            {
                try
                {
                    Ixrora.CreditDataItems item = new Ixrora.CreditDataItems();
                    item.datetime = DateTime.Now;
                    item.credits = Credits;
                    // A failed insert is only logged. The countdown is already 0, so the same
                    // value is not retried until another credit reply re-arms it.
                    new DatabaseRepository(Ixrora.MainWindow.connstr).InsertCreditData(item);
                }
                catch (Exception ex)
                {
                    LoggingSetup.LogError(StringResources.LookupString(8852) + ex.Message);
                }
            }
        }
    }

    private void OpenConnection()
    {
        serialService = new SerialPortService();
        // Uses the overload with a protocol name. Its own handler is attached only for the
        // protocol names it recognises, and this class adds OnDataReceived on top.
        if (serialService.OpenPort(ComPortName, ResourceAccess.GetInt(173), Parity.None, 8, StopBits.One, StringResources.LookupString(9085), false))
        {
            serialService.Port.DataReceived += new SerialDataReceivedEventHandler(OnDataReceived);
            portOpen = true;
            return;
        }
        Status = 2;
    }

    /// <summary>
    /// Closes the credit device's port; the timer then finds it closed and sets Status 2.
    /// </summary>
    public void Disconnect()
    {
        serialService.ClosePort();
    }

    public bool IsActive()
    {
        return false;
    }

    private void OnDataReceived(object sender, SerialDataReceivedEventArgs e)
    {
        // Reads everything buffered at this moment and treats it as one frame. A frame split
        // across two events is handled as two separate texts.
        int count = serialService.Port.BytesToRead;
        receiveBuffer = new byte[count];
        int read = serialService.Port.Read(receiveBuffer, 0, count);
        string text = Encoding.ASCII.GetString(receiveBuffer);
        CryptoHelper2 crypto = new CryptoHelper2();
        string[] parts = text.Split(new char[] { (char)ResourceAccess.GetInt(93) });
        // The key exchange frame arrives unencrypted. Its second field seeds the decryption key,
        // and a freshly generated random key is sent back in plain text before being installed as
        // the encryption key.
        if (parts[0] == StringResources.LookupString(9073))
        {
            // scambio delle chiavi di sessione
            crypto.InitializeKeys();
            crypto.SetDecryptionKey(parts[1]);
            string key = crypto.GenerateRandomKey();
            serialService.SendCommand(key);
            crypto.SetEncryptionKey(key);
            Status = 1;
            return;
        }

        // On failure, Decrypt returns a fixed fallback string instead of throwing, so the dispatch
        // below still runs on that text.
        string decrypted = crypto.Decrypt(text);
        parts = decrypted.Split(new char[] { (char)ResourceAccess.GetInt(93) });
        string command = parts[0];
        if (command == StringResources.LookupString(9079))
        {
            try
            {
                receivedSerial = parts[1];
                // A matching serial is answered with the handshake and Status 1. A mismatch gives
                // Status 4 and an acknowledgement.
                if (receivedSerial == expectedSerial)
                {
                    SendHandshake();
                    Status = 1;
                }
                else
                {
                    Status = 4;
                    SendEncryptedAck();
                }
            }
            catch (Exception ex)
            {
                LoggingSetup.LogError(StringResources.LookupString(9063) + ex.Message);
            }
        }
        else if (command == StringResources.LookupString(9067))
        {
            try
            {
                if (parts[1] == StringResources.LookupString(9046))
                {
                    // An authentication request takes priority over a credit request when both are
                    // pending. Only the matching flag is cleared.
                    if (authRequested)
                    {
                        authRequested = false;
                        SetPendingMessage(StringResources.LookupString(9034));
                        AuthToken = StringResources.LookupString(9046);
                    }
                    else if (creditRequested)
                    {
                        creditRequested = false;
                        SetPendingMessage(StringResources.LookupString(9030));
                        CreditText = StringResources.LookupString(9046);
                    }
                    else
                    {
                        SetPendingMessage(StringResources.LookupString(9034));
                    }
                }
                else if (parts[1] == StringResources.LookupString(9010))
                {
                    creditRequested = false;
                    CreditText = StringResources.LookupString(9010);
                }
                else if (parts[1] == StringResources.LookupString(9015))
                {
                    creditRequested = false;
                    CreditText = StringResources.LookupString(9015);
                }
                else
                {
                    // Non-numeric text or values above 65535 (for example 70000) throw here. The
                    // catch below logs them and leaves Credits unchanged.
                    ushort value = Convert.ToUInt16(parts[1]);
                    Credits = value;
                    // Zero credits sets Status 5 but still delivers the message and arms the save.
                    if (Credits == 0)
                    {
                        Status = 5;
                    }
                    LoggingSetup.LogInfo(StringResources.LookupString(9004) + Credits.ToString());
                    if (authRequested)
                    {
                        SetPendingMessage(StringResources.LookupString(8998) + Credits.ToString());
                        authRequested = false;
                        AuthToken = Credits.ToString();
                    }
                    else if (creditRequested)
                    {
                        SetPendingMessage(StringResources.LookupString(8991) + Credits.ToString());
                        creditRequested = false;
                        CreditText = Credits.ToString();
                    }
                    else
                    {
                        SetPendingMessage(StringResources.LookupString(8998) + Credits.ToString());
                    }
                    saveCountdown = 2;
                }
            }
            catch (Exception ex)
            {
                LoggingSetup.LogError(StringResources.LookupString(9063) + ex.Message);
            }
        }
    }
}
