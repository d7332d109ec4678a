using System;
using Ixrora;
using System.IO.Ports;
using System.Collections.Generic;

/// <summary>
/// The static fields are shared by every instance, so all ports feed the same receive buffer and
/// index.
/// </summary>
class SerialPortService
{
    public SerialPort Port;
    public byte[] ReadBuffer;
    private static string data;
    private static string builder;
    private static string password_data;
    private static byte[] buffer_COM_Read;
    private static int index_buffer_COM_Read;
    private const int COM_BUFFER_SIZE = 1024;

    public SerialPortService()
    {

    }

    public List<string> GetPortNames()
    {
        List<string> ports = new List<string>();
        foreach (string s in SerialPort.GetPortNames())
        {
            ports.Add(s);
        }
        return ports;
    }
    /// <summary>
    /// Initializa il La porta COM, solo per Zigbee
    /// </summary>
    /// <param name="port"></param>
    /// <param name="baudrate"></param>
    /// <param name="parity"></param>
    /// <param name="databits"></param>
    /// <param name="stopbits"></param>
    /// <param name="_protocol"></param>
    /// <param name="rtsEnable"></param>
    /// <returns></returns>
    public bool OpenPort(string port, int baudrate, Parity parity, int databits, StopBits stopbits, string _protocol, bool rtsEnable)
    {
        // Replaces the Port reference; a port previously held here is not closed by this method.
        Port = new SerialPort(port, baudrate, parity, databits, stopbits);

        // Imposto il tipo di handshake
        Port.Handshake = Handshake.None;


        // La linea RTS deve essere sempre alta durante la trasmissione/ricezione
        Port.RtsEnable = rtsEnable;
        // The single rtsEnable flag drives both RTS and DTR.
        Port.DtrEnable = rtsEnable;
        // non considero il NULL carattere nella ricezione
        Port.DiscardNull = false;
        // abilita la recezione

        if (_protocol == "Zigbee")
            Port.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.OnDataReceived_SigbeeProtocol);
        // "Custom" and any other name attach no handler, leaving callers such as DeviceController
        // to attach their own.
        if(_protocol=="Custom")
        {
        }
        if (_protocol == "ESAPI")
        {
            Port.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.OnDataReceived_ESapiProtocol);
        }

        bool result;
        // A freshly constructed SerialPort is never open, so this branch is always taken here.
        if (!Port.IsOpen)
        {
            try
            {
                Port.Open();

                // Drops bytes the driver buffered before the port was opened.
                Port.DiscardInBuffer();


                result = true;
            }
            catch (Exception ex)
            {

                result = false;
            }
        }
        else
            result = false;

        // lo inizializzo

        buffer_COM_Read = new byte[COM_BUFFER_SIZE];
        // inizializo l'indice del buffer di ricezione

        index_buffer_COM_Read = 0;
        // The shared receive buffer and index are reset even when opening failed.
        return result;
    }
    /// <summary>
    /// Inizializa la porta seriale con i parametri passati
    /// </summary>
    /// <param name="port"></param>
    /// <param name="baudrate"></param>
    /// <param name="parity"></param>
    /// <param name="databits"></param>
    /// <param name="stopbits"></param>
    /// <param name="rtsEnable"></param>
    /// <returns></returns>
    public bool OpenPort(string port, int baudrate, Parity parity, int databits, StopBits stopbits, bool rtsEnable)
    {
        Port = new SerialPort(port, baudrate, parity, databits, stopbits);
        // Imposto il tipo di handshake
        Port.Handshake = Handshake.None;


        // La linea RTS deve essere sempre alta durante la trasmissione/ricezione
        Port.DtrEnable = rtsEnable;
        Port.RtsEnable = rtsEnable;
        // non considero il NULL carattere nella ricezione
        Port.DiscardNull = false;
        // Only this overload sets a 300 ms ReadTimeout, after which a blocking Read throws
        // TimeoutException.
        Port.ReadTimeout = 300;
        // abilita la recezione

        if (!Port.IsOpen)
        {
            try
            {
                Port.Open();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        else
            return false;
    }

    /// <summary>
    /// Exceptions from closing are logged, not rethrown.
    /// </summary>
    public void ClosePort()
    {
        try
        {
            Port.Close();
            Port.Dispose();
        }
        catch(Exception ex)
        {
            LoggingSetup.LogError("Close COM port:" + ex.Message);
        }

    }


    /// <summary>
    /// Collects bytes in the shared 1024-byte buffer. Once at least 5 bytes are present, the index
    /// resets to 0 when byte 1 equals the collected count or when byte 2 is less than it.
    /// </summary>
    private void OnDataReceived_SigbeeProtocol(object sender, SerialDataReceivedEventArgs e)
    {
        int buffer_data_to_read = Port.BytesToRead;
        byte[] buffer = new byte[buffer_data_to_read];
        this.ReadBuffer = buffer;
        int num_length = Port.Read(this.ReadBuffer, 0, buffer_data_to_read);

        // aggiungo i caratteri letti nel buffer di ricezione

        if (index_buffer_COM_Read + buffer_data_to_read < COM_BUFFER_SIZE)
        {
            // copio da un buffer all'altro
            Buffer.BlockCopy(this.ReadBuffer, 0, buffer_COM_Read, index_buffer_COM_Read, buffer_data_to_read);

            // aggiorno l'indice del buffer di ricezione
            index_buffer_COM_Read = index_buffer_COM_Read + buffer_data_to_read;

            // Se l'indice del buffer è almeno 5, significa che ho ricevuto almeno l'intestazione
            // del pacchetto
            if (index_buffer_COM_Read >= 5)
            {

                // se il numero di bytes del pacchetto è uguale all'indice buffer, significa che ho ricevuto l'intero pacchetto
                if (buffer_COM_Read[1] == index_buffer_COM_Read)
                {
                    index_buffer_COM_Read = 0;
                    return;
                }

                // se il numero di bytes è minore dell'indice buffer, devo scartare, perchè ho ricevuto più pacchetti uniti
                if (buffer_COM_Read[2] < index_buffer_COM_Read)
                {
                    index_buffer_COM_Read = 0;
                    return;
                }

                // allora non ho ricevuto l'intero pacchetto, ma devo attendere, ancora
            }
            // allora non ho ricevuto un pacchetto, ma devo attendere, ancora
        }
        else
        {
            // se l'indice del buffer è maggiore o uguale del buffer di ricezione, devo resettare
            index_buffer_COM_Read = 0;
            return;
        }
    }
    /// <summary>
    /// Accumulates ASCII text until a ':' appears, then stores it with ':' trimmed from both ends
    /// for GetParsedResponse.
    /// </summary>
    private void OnDataReceived_SigbeeProtocol_old(object sender, SerialDataReceivedEventArgs e)
    {
        int buffer_data_to_read = Port.BytesToRead;
        byte[] buffer = new byte[buffer_data_to_read];
        this.ReadBuffer = buffer;
        int num_length = Port.Read(this.ReadBuffer, 0, buffer_data_to_read);
        //accodo i caratteri ricevuti
        builder += System.Text.Encoding.ASCII.GetString(this.ReadBuffer);

        //se c'è un carattere dei due punti significa che ho ricevuto un pacchetto intero
        if (System.Linq.Enumerable.Contains(builder, ':') == true)
        {
            Console.WriteLine("data " + builder);

            //remove the control character ':' from the string
            password_data = builder.Trim(new Char[] { ':' });
            builder = "";
        }
    }

    private void OnDataReceived_ESapiProtocol(object sender, SerialDataReceivedEventArgs e)
    {

    }

    // SCRITTURA SU PORTA SERIALE STRINGA

    public void WriteBytes(byte[] buffer_to_write, int buffer_length_write)
    {
        // invio la codifica sulla porta seriale
        Port.Write(buffer_to_write, 0, buffer_length_write);
    }

    // SCRITTURA SU PORTA SERIALE STRINGA
    public void SendCommand(string Line)
    {
        try
        {
            data = Line;
            // WriteLine adds Port.NewLine after the text. Base64 payloads contain no newline, so
            // it marks the end of each message. Write failures are only logged.
            Port.WriteLine(Line);
        }
        catch (Exception ex)
        {
            LoggingSetup.LogError("Write Serial: " + ex.Message);
        }

    }
    //ritorna solo il riferimento alla porta usato per la sincronizzazione col rx zigbee
    public SerialPort GetPort()
    {
        return Port;
    }
    //questo messaggio ritorna il valore ricevuto senza i caratteri di controllo
    public string GetParsedResponse()
    {
        // Holds the last value stored by the ':'-terminated text handler; null until one arrives.
        return password_data;
    }
}
