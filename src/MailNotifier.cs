using System;
using System.Net;
using System.Net.Mail;

static class MailNotifier
{
    #region fields

    static string email;
    static string senderName;
    static string popServer;
    static string name_server;
    static string pwd_server;
    static string adressees;
    static string recipients;

    private static string fs_Email
    {
        get
        { return email; }
        set
        { email = value; }
    }
    private static string fs_SenderName
    {
        get
        { return senderName; }
        set
        { senderName = value; }
    }
    private static string fs_PopServer
    {
        get
        { return popServer; }
        set
        { popServer = value; }
    }
    private static string fs_NameServer
    {
        get
        { return name_server; }
        set
        { name_server = value; }
    }
    private static string fs_PwdServer
    {
        get
        { return pwd_server; }
        set
        { pwd_server = value; }
    }
    private static string fs_Adressees
    {
        get
        { return adressees; }
        set
        { adressees = value; }
    }
    private static string fs_Recipients
    {
        get
        { return recipients; }
        set
        { recipients = value; }
    }

    #endregion fields

    /// <summary>
    /// To initialize the connection
    /// </summary>
    public static void Configure(string sAddress, string sName, string sPOPServer, string name_serv, string pwd_serv)
    {
        fs_Email = sAddress;
        fs_SenderName = sName;
        fs_PopServer = sPOPServer;
        fs_NameServer = name_serv;
        fs_PwdServer = pwd_serv;
        fs_Adressees = "Ixrora2.0Notification@ixrora.com";
    }

    /// <summary>
    /// Sending a message
    /// </summary>
    /// <param name="Subj">Title</param>
    /// <param name="body">Message</param>
    /// <param name="attach">Attachment</param>
    public static bool SendMail(string Subj, string body, string attach)
    {
        bool ret = true;
        MailMessage msg = new MailMessage();
        fs_Email = StringResources.LookupString(10600);
        fs_SenderName = StringResources.LookupString(10585);
        fs_PopServer = StringResources.LookupString(10570);
        fs_NameServer = StringResources.LookupString(10553);
        fs_PwdServer = StringResources.LookupString(10538);
        fs_Recipients = StringResources.LookupString(10532);

        try
        {
            msg.From = new MailAddress(fs_Email, fs_SenderName);
            string[] parts = fs_Recipients.Split((char)ResourceAccess.GetInt(74));
            // recipients
            for (int i = 0; i < parts.Length; i += 1)
            {
                string recepient = parts[i];
                msg.To.Add(recepient);
            }

            msg.Subject = Subj;
            msg.Body = body;
            msg.IsBodyHtml = true;

            if (attach != null)
            {
                if (attach != "")
                {
                    msg.Attachments.Add(new Attachment(attach));
                }
            }

            SmtpClient smt = new SmtpClient(fs_PopServer, ResourceAccess.GetInt(176));
            smt.DeliveryMethod = SmtpDeliveryMethod.Network;
            smt.EnableSsl = true;

            if (fs_NameServer.Length > 0)
            {
                NetworkCredential netCred = new NetworkCredential(fs_NameServer, fs_PwdServer);
                smt.UseDefaultCredentials = false;
                smt.Credentials = netCred;
            }
            smt.Send(msg);
            msg.Dispose();
        }
        catch (Exception)
        {
            ret = false;
        }

        return ret;
    }
}
