using System;
using System.Web.UI.WebControls;

// What an enquiry page does with Utility: send the form's fields, then clear the form.
public static class Program
{
    public static void Main(string[] args)
    {
        Panel form = new Panel();
        TextBox[] boxes = Array.ConvertAll(args, arg => new TextBox { Text = arg });
        foreach (TextBox box in boxes)
        {
            form.Controls.Add(box);
        }

        if (Utility.SendMail(boxes[0].Text, boxes[1].Text, boxes[2].Text, boxes[3].Text))
            Console.WriteLine("Enquiry sent.");
        else
            Console.WriteLine("Enquiry not sent: " + Utility.Message);

        Utility.TXTClear(form);
        foreach (TextBox box in boxes)
        {
            Console.WriteLine("Field: \"" + box.Text + "\"");
        }
    }
}
