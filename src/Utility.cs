/*
 * Static helpers for an enquiry web form. SendMail reads SMTP settings and addresses from the
 * connectionStrings section of the config file and sends an HTML acknowledgement to the enquirer.
 * If the fbFlag setting is true, it then mails the enquiry details to a colon-separated admin
 * list. Any exception is caught, its text is kept in the per-thread Message, and the method
 * returns false. TXTClear recursively blanks every TextBox under a given control.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Mail;
using System.Net;

public static class Utility
{
	 /// <summary>
	 /// Each thread has its own copy of this field, so Message must be read on the thread that
	 /// called SendMail; a reused pool thread may still hold an earlier request's text.
	 /// </summary>
	 [ThreadStatic] private static string _Message;
    public static string Message
    {
        get { return _Message; }
        set { _Message = value; }
    }


    
    /// <summary>
    /// Returns true once the acknowledgement is sent and either fbFlag is false or the admin mail
    /// is also sent; it returns false on any exception.
    /// </summary>
    public static bool SendMail(string enqName, string enqEmail, string enqContact, string enqRequirements)
    {
        try
        {
            // send mail to customer
            string SenderId = System.Configuration.ConfigurationManager.ConnectionStrings["sender"].ToString();
            string Password = System.Configuration.ConfigurationManager.ConnectionStrings["pwd"].ToString();
            string SMTPHost = System.Configuration.ConfigurationManager.ConnectionStrings["smtp"].ToString();
            // A missing entry or a value that cannot be parsed throws here, before any mail is
            // sent, and the method returns false through the catch.
            int SMTPPort = Convert.ToInt32(System.Configuration.ConfigurationManager.ConnectionStrings["port"].ToString());
            bool fbFlag = Convert.ToBoolean(System.Configuration.ConfigurationManager.ConnectionStrings["fbFlag"].ToString());

            // Sending Feedback to user
            string Subject1 = "Feedback from Dradaro Propellers";
            string Body1 = "Dear Sir, <br><br><b>Welcome to Dradaro Propellers.</b>"
                + "<p>We got your requirements, We will shortly contact you.</p>"
                + "<br>Regards, <br><br><b>Dradaro Team</>";


            MailMessage mailMsg = new MailMessage();
            mailMsg.To.Add(enqEmail);
            mailMsg.From = new MailAddress(SenderId);
            mailMsg.Subject = Subject1;
            mailMsg.Body = Body1;
            mailMsg.IsBodyHtml = true;
            SmtpClient smtp = new SmtpClient();
            smtp.Host = SMTPHost;
            smtp.Port = SMTPPort;
            smtp.EnableSsl = false;
            smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
            smtp.Credentials = new System.Net.NetworkCredential(SenderId, Password);
            smtp.Timeout = 20000;
            // The enquirer's mail goes out first, so a later failure on the admin mail still
            // returns false even though the acknowledgement was delivered.
            smtp.Send(mailMsg);
            smtp.Dispose();

            // send feedback to admin
            if (fbFlag == true)
            {
                string[] fbMailList = System.Configuration.ConfigurationManager.ConnectionStrings["feedbackMailList"].ToString().Split(':');
                string Subject = "Enquiry from " + enqName;
                // The user's values are HTML-encoded because the body is sent as HTML, so any
                // markup typed into the form shows as plain text.
                string Body = "Dear Sir,<br><br>Enquiry submitted to us.<br><br>Details of Enquiry are as follows :<br><br>"
                    + "<b>Name : </b>" + HttpUtility.HtmlEncode(enqName) + "<br><b>Email ID : </b>" + HttpUtility.HtmlEncode(enqEmail) + "<br><b>Contact No. : </b>" + HttpUtility.HtmlEncode(enqContact) +
                    "<br><br><b>Requirements : </b>" + HttpUtility.HtmlEncode(enqRequirements) +
                    "<br> <br> Thanking you,<br><br>Regards,<br><br><br>Dradaro Team";

                if (fbMailList.GetUpperBound(0) >= 0)
                {
                    mailMsg = new MailMessage();
                    mailMsg.From = new MailAddress(SenderId);
                    mailMsg.Subject = Subject;
                    mailMsg.Body = Body;
                    mailMsg.IsBodyHtml = true;
                    smtp = new SmtpClient();
                    smtp.Host = SMTPHost;
                    smtp.Port = SMTPPort;
                    smtp.EnableSsl = false;
                    smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                    smtp.Credentials = new System.Net.NetworkCredential(SenderId, Password);
                    smtp.Timeout = 20000;

                    bool firstMail = true;
                    foreach (string emailId in fbMailList)
                    {
                        if (!emailId.Equals(""))
                        {
                            if (firstMail)
                            {
                                mailMsg.To.Add(emailId);
                                firstMail = false;
                            }
                            else
                                mailMsg.CC.Add(emailId);
                        }
                    }
                    // If every entry was empty the message has no recipients, so Send throws and
                    // the catch returns false.
                    smtp.Send(mailMsg);
                    smtp.Dispose();
                    return true;
                }

                else
                    return false;
            }

            else
                return true;
        }

        catch (Exception ex)
        {
            Message = ex.Message;
            return false;

        }

    }


    /// <summary>
    /// Works depth-first over the whole subtree, so passing the Page also clears TextBoxes nested
    /// inside panels or other containers.
    /// </summary>
    public static void TXTClear(Control parent)
    {
        foreach (Control child in parent.Controls)
        {
            if (child is TextBox)
            {
                ((TextBox)child).Text = "";
            }
            TXTClear(child);
        }

    }


}
