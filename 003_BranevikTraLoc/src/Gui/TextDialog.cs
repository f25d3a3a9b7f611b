/*
 * Shows text in a read-only rich text box that fills a form, and in debug builds turns an
 * exception and its inner exceptions into that text, writes it to the console and shows it
 * modally.
 */
using System.Windows.Forms;
using System.Diagnostics;
using System;
using System.Text;

namespace Branevik.TraLoc.Gui
{
    public class TextDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.RichTextBox contentBox;
        private System.ComponentModel.Container components = null;

        private TextDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Chains to the private constructor first, because contentBox is only created in
        /// InitializeComponent.
        /// </summary>
        public TextDialog(string text)
            : this()
        {
            this.contentBox.Text = text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.contentBox = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // contentBox
            // 
            this.contentBox.Dock = DockStyle.Fill;
            this.contentBox.Location = new System.Drawing.Point(0, 0);
            this.contentBox.Name = "contentBox";
            this.contentBox.ReadOnly = true;
            this.contentBox.Size = new System.Drawing.Size(292, 273);
            this.contentBox.TabIndex = 0;
            this.contentBox.Text = "";
            // 
            // TextDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Controls.Add(this.contentBox);
            this.Name = "TextDialog";
            this.Text = "TextDialog";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Calls are dropped from builds without DEBUG, and so is evaluation of their argument.
        /// </summary>
        [Conditional("DEBUG")]
        public static void PrintException(Exception e)
        {
            StringBuilder b = new StringBuilder();
            int current = 0;
            // Walks e, then each InnerException; e gets no header, and its first inner exception
            // is labelled 1.
            for (Exception x = e; x != null; x = x.InnerException)
            {
                if (current > 0)
                {
                    b.Append(System.Environment.NewLine);
                    b.AppendLine("--------------------------");
                    b.AppendLine("Inner Exception " + current);
                }
                b.AppendLine("Type:  " + x.GetType());
                b.AppendLine(x.Message);
                b.AppendLine(x.StackTrace);
                System.ComponentModel.Win32Exception wex = x as System.ComponentModel.Win32Exception;
                if (wex != null)
                {
                    // Has no line break of its own, so the NewLine at the start of the next block
                    // ends this line.
                    b.Append("Error code:  " + wex.NativeErrorCode);
                }
                current++;
            }
            string message = b.ToString();
            System.Console.WriteLine(message);
            using (TextDialog d = new TextDialog(message))
            {
                d.ShowDialog();
            }
        }
    }
}
