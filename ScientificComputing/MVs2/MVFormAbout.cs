/*
 * Shows an about dialog with the program name, its version and a feature list in two disabled text
 * boxes. OK, Escape or an unmodified Enter closes it, and F1 opens the help index.
 */
namespace MVs2 {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	public class MVFormAbout : Form {
		private IContainer components = null;
		private TextBox textBoxAbout;
		private Button buttonOk;
		private TextBox textBox2;

		public MVFormAbout() {
			InitializeComponent();

			// Loads the icon as a resource that is looked up relative to this form's type.
			this.Icon = new Icon(this.GetType(), "MVs2_Icon18.ico");
			textBoxAbout.Text = "\r\nMathVisualizer 2.0 (simple Edition)" +
													"\r\nVersion " + MVUpwardPortables.mvVersionNumber_currentCode.getVersionString() +
													"\r\nvon" +
													"\r\nJan Beispiel, Deutschland";
			textBox2.Text = "\r\nfeaturing:\t- lineare u. logarithmische Skalierung" +
													"\r\n\t- Funktionen und Datenreihen" +
													"\r\n\t- Online-Rechner" +
													"\r\netc.";
		}

		private void buttonOk_Click(object sender, EventArgs e) {
			this.Close();
		}

		/// <summary>
		/// Gets keys before the focused control because InitializeComponent sets KeyPreview. Enter
		/// closes the dialog only when no modifier key is held.
		/// </summary>
		private void MVAboutForm_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.F1) {
				Help.ShowHelp(this, "MVs2Help.chm", HelpNavigator.KeywordIndex, "Über");
			} else if (e.KeyCode == Keys.Escape) {
				buttonOk_Click(sender, null);
			} else if (e.KeyCode == Keys.Enter && e.Modifiers == Keys.None) {
				buttonOk_Click(sender, null);
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets MinimumSize equal to MaximumSize, which fixes the window size.
		/// </summary>
		private void InitializeComponent() {
			this.textBoxAbout = new TextBox();
			this.buttonOk = new Button();
			this.textBox2 = new TextBox();
			this.SuspendLayout();
			// 
			// textBoxAbout
			// 
			this.textBoxAbout.Enabled = false;
			this.textBoxAbout.Location = new Point(54, 26);
			this.textBoxAbout.Multiline = true;
			this.textBoxAbout.Name = "textBoxAbout";
			this.textBoxAbout.ScrollBars = ScrollBars.Vertical;
			this.textBoxAbout.Size = new Size(292, 82);
			this.textBoxAbout.TabIndex = 0;
			this.textBoxAbout.TextAlign = HorizontalAlignment.Center;
			// 
			// buttonOk
			// 
			this.buttonOk.Location = new Point(165, 225);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new Size(76, 23);
			this.buttonOk.TabIndex = 1;
			this.buttonOk.Text = "ok";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
			// 
			// textBox2
			// 
			this.textBox2.Enabled = false;
			this.textBox2.Location = new Point(54, 128);
			this.textBox2.Multiline = true;
			this.textBox2.Name = "textBox2";
			this.textBox2.ScrollBars = ScrollBars.Vertical;
			this.textBox2.Size = new Size(292, 78);
			this.textBox2.TabIndex = 2;
			// 
			// MVFormAbout
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(403, 269);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.textBoxAbout);
			this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.KeyPreview = true;
			this.MaximumSize = new Size(419, 308);
			this.MinimumSize = new Size(419, 308);
			this.Name = "MVAboutForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Über";
			this.KeyDown += new KeyEventHandler(this.MVAboutForm_KeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
