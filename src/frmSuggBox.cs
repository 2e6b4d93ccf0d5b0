/*
 * Mails the text typed into the box to the address in the suggestionEmail setting over SMTP on
 * port 587, shows a thank-you note for about a second, then closes; if any step throws, it shows
 * the exception message and closes instead.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Net.Mail;

namespace EscProgrammer
{
    public partial class FrmSuggBox : Form
    {
        /// <summary>
        /// The constructor shows the form itself, so creating an instance is enough to display it.
        /// </summary>
        public FrmSuggBox()
        {
            InitializeComponent();
            this.Show();
        }

        private void suggBoxSendbutton_Click(object sender, EventArgs e)
        {
            try
            {

                //setup mail message
                using MailMessage myMessage = new MailMessage();
                myMessage.To.Add(Properties.Settings.Default.suggestionEmail.ToString());
                myMessage.Subject = "Suggestion  :  " + DateTime.Now.ToUniversalTime().ToString();
                myMessage.From = new MailAddress("suggestions@caltazo.example");
                myMessage.Body = textSuggBoxInput.Text;

                //setup smtp client
                using SmtpClient client = new SmtpClient("mail.teamnovak.example", 587);

                //send the message
                client.Send(myMessage);

                // DoEvents lets the box repaint with the thank-you text before Thread.Sleep blocks
                // the UI thread for one second.
                Application.DoEvents();
                textSuggBoxInput.Text = "Thank you for submitting your suggestions!";
                Application.DoEvents();
                Thread.Sleep(1000);
                Close();
            }
            catch (Exception E)
            {
                // An error log object is created with this handler's name before the message is
                // shown.
                ClsErrorLog errorLog = new ClsErrorLog("suggBoxSendbutton_Click", null, null);
                MessageBox.Show(E.Message);
                Close();
            }
        }

    }
}
