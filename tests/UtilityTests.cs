/*
 * Tests Utility's mail sending against a local netDumbster SMTP server, and its form clearing
 * against a control tree. Each mail test builds a fresh AppDomain through InDomain and calls
 * Utility across it through a SendMailCall proxy. Utility.Message is therefore read in the same
 * domain that sent the mail. Each test instance starts the server on the port connection string,
 * and Dispose stops it and unloads the domain.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls;
using netDumbster.smtp;
using Xunit;

// Mono's first HttpUtility call outside a web host drops the app's connection strings: one domain a call.
public class SendMailCall : MarshalByRefObject
{
    public bool Send(string name, string email, string contact, string requirements)
    {
        return Utility.SendMail(name, email, contact, requirements);
    }

    /// <summary>
    /// Reads the static inside the proxy's domain, where the preceding Send ran; reading
    /// Utility.Message in the test's own domain would see a different copy.
    /// </summary>
    public string Message()
    {
        return Utility.Message;
    }
}

public class SendMailTests : IDisposable
{
    private readonly SimpleSmtpServer server;
    /// <summary>
    /// Holds only the last domain InDomain created; each test calls InDomain once, so Dispose
    /// unloads that one.
    /// </summary>
    private AppDomain domain;

    public SendMailTests()
    {
        server = SimpleSmtpServer.Start(Convert.ToInt32(ConfigurationManager.ConnectionStrings["port"].ToString()));
    }

    public void Dispose()
    {
        server.Stop();
        if (domain != null)
        {
            AppDomain.Unload(domain);
        }
    }

    private SendMailCall InDomain(string configFile = null)
    {
        // With no path, the new domain reuses the running config, so the server port and Utility's
        // settings agree.
        AppDomainSetup setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile ?? AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
        domain = AppDomain.CreateDomain("SendMail", null, setup);
        // The unwrapped object is a proxy, so Send and Message execute inside the new domain.
        return (SendMailCall)domain.CreateInstanceAndUnwrap(typeof(SendMailCall).Assembly.FullName, typeof(SendMailCall).FullName);
    }

    private SmtpMessage MailTo(string address)
    {
        // Single fails on zero or several matches, so this also catches a duplicate message to one
        // address.
        return server.ReceivedEmail.Single(m => m.ToAddresses.Any(a => a.Address == address));
    }

    [Fact]
    public void SendsConfirmationAndEnquiry()
    {
        SendMailCall call = InDomain();
        // The call's Message is the assertion's failure text, so a failed send shows its reason.
        Assert.True(call.Send("Ann <Lee>", "ann@example.com", "555 & 1", "two \"blades\""), call.Message());

        Assert.Equal(2, server.ReceivedEmailCount);
        Assert.Equal("enquiries@example.com", MailTo("ann@example.com").FromAddress.Address);

        SmtpMessage enquiry = MailTo("team@example.com");
        Assert.Equal("Enquiry from Ann <Lee>", enquiry.Subject);
        Assert.Single(enquiry.ToAddresses);
        Assert.Equal(new[] { "sales@example.com", "ops@example.com" }, enquiry.CcAddresses.Select(a => a.Address));
        string body = enquiry.MessageParts[0].BodyData;
        // Each field comes back HTML-encoded in the body, e.g. "<Lee>" as "&lt;Lee&gt;".
        Assert.Contains("Ann &lt;Lee&gt;", body);
        Assert.Contains("ann@example.com", body);
        Assert.Contains("555 &amp; 1", body);
        Assert.Contains("two &quot;blades&quot;", body);
    }

    [Fact]
    public void EmptyAddressFailsWithReason()
    {
        SendMailCall call = InDomain();
        Assert.False(call.Send("Ann", "", "555", "two blades"));
        Assert.False(string.IsNullOrEmpty(call.Message()));
        Assert.Equal(0, server.ReceivedEmailCount);
    }

    [Fact]
    public void NoEnquiryWhenFbFlagIsFalse()
    {
        // Saves a full copy of the running config with fbFlag set to "false", then loads it into
        // the new domain; only the confirmation to the sender is expected.
        System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        config.ConnectionStrings.ConnectionStrings["fbFlag"].ConnectionString = "false";
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fbFlagFalse.config");
        config.SaveAs(path, ConfigurationSaveMode.Full);
        SendMailCall call = InDomain(path);
        Assert.True(call.Send("Ann", "ann@example.com", "555", "two blades"), call.Message());
        Assert.Equal(1, server.ReceivedEmailCount);
        Assert.Equal("ann@example.com", server.ReceivedEmail[0].ToAddresses.Single().Address);
    }
}

public class TXTClearTests
{
    [Fact]
    public void BlanksNestedTextBoxesOnly()
    {
        Panel form = new Panel();
        Panel inner = new Panel();
        TextBox outerBox = new TextBox { Text = "Ann" };
        TextBox innerBox = new TextBox { Text = "555" };
        Label label = new Label { Text = "Name" };
        form.Controls.Add(outerBox);
        form.Controls.Add(label);
        form.Controls.Add(inner);
        inner.Controls.Add(innerBox);

        Utility.TXTClear(form);

        Assert.Equal("", outerBox.Text);
        Assert.Equal("", innerBox.Text);
        Assert.Equal("Name", label.Text);
    }
}
