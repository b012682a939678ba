/*
 * Shows an MVComment's notes text and its open-at-load flag in a fixed-size dialog and copies any
 * edits back into that object. Load fills the controls from the object. OK compares each control
 * with the stored value, writes only the fields that differ, and sets DialogResult.OK only if at
 * least one changed. Cancel, the Escape key and Reset never touch the object. Exceptions raised in
 * the handlers are passed to the shared MVVarious message routine instead of escaping the event
 * loop.
 */
using System;
using System.Windows.Forms;
using RalneMex;

namespace MVs2
{
    /// <summary>
    /// Edits the notes text and the open-on-load flag directly on pOrgComment. Writes happen only
    /// in the OK handler.
    /// </summary>
    public class MVFormComment : System.Windows.Forms.Form
    {
        /// <summary>
        /// This is the caller's own instance, not a copy, so the OK handler's writes reach the
        /// caller directly.
        /// </summary>
        private MVComment pOrgComment;   // non-modified object
        private const int Const_maxGreekTextLength = 16;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.CheckBox checkBoxShowWhenOpen;
        private System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.TextBox textBoxComment;


        /// <summary>
        /// pOC must not be null: Load reads it at once, and a null would surface only as the caught
        /// exception's message.
        /// </summary>
        public MVFormComment(object sender, MVComment pOC)
        {
            InitializeComponent();

            // The icon comes from an embedded resource looked up relative to this type's
            // namespace.
            Icon = new System.Drawing.Icon(GetType(), "MVs2_Icon18.ico");

            pOrgComment = pOC;
        }


        #region private functions ------------------------------------------------------------- start

        /// <summary>
        /// Every handler sends caught exceptions here, passing an empty string as the last
        /// argument.
        /// </summary>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        #endregion private functions ------------------------------------------------------------- end


        #region events ------------------------------------------------------------- start

        private void MVFormComment_Load(object sender, EventArgs e)
        {
            try
            {
                // Load runs once, before the form is first shown, so the controls start from the
                // stored values.
                checkBoxShowWhenOpen.Checked = pOrgComment.openCommentDialogAtLoad;
                textBoxComment.Text = pOrgComment.commentsText;
                // Puts the caret at the start so the loaded text is not shown fully selected.
                textBoxComment.Select(0, 0);  // don't mark all
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Clears only the text box. The stored notes change only if OK is pressed afterwards.
        /// </summary>
        private void buttonReset_Click(object sender, EventArgs e)
        {
            try
            {
                // For example, stored "abc", then Reset and OK: Compare("abc", "") is not zero, so
                // "" is written back.
                textBoxComment.Clear();
            }
            // - - - exceptions ?
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Closes without writing anything back. DialogResult is left unset here.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // For a modal form, closing without setting DialogResult gives the caller Cancel,
                // the same as an unchanged OK.
                Close();
            }
            // - - - exceptions ?
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                // DialogResult.OK is set only when something actually differs. An unchanged OK
                // closes like cancel, so a caller using ShowDialog can skip marking the document
                // changed.
                bool isChanged = false;

                // Both checks always run, so one click can write both fields. Example: stored flag
                // false, box now checked, text unchanged: only the flag is written, and the result
                // is OK.
                if (pOrgComment.openCommentDialogAtLoad != checkBoxShowWhenOpen.Checked)
                {
                    isChanged = true;
                    pOrgComment.openCommentDialogAtLoad = checkBoxShowWhenOpen.Checked;
                }

                // string.Compare accepts null. A null stored text against an empty box compares
                // unequal, so the stored value becomes "" and counts as a change.
                if (string.Compare(pOrgComment.commentsText, textBoxComment.Text) != 0) // null or empty string possible
                {
                    isChanged = true;
                    pOrgComment.commentsText = textBoxComment.Text;
                }

                if (isChanged == true)
                {
                    // On a modal form, setting DialogResult also closes it, so the Close below is
                    // harmless.
                    DialogResult = DialogResult.OK; // system do Close()
                }

                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }


        /// <summary>
        /// Only F1 and Escape are handled; every other key passes on to the focused control.
        /// </summary>
        private void MVFormComment_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                System.Windows.Forms.Help.ShowHelp(this, "MVs2Help.chm",
                                System.Windows.Forms.HelpNavigator.KeywordIndex, "Kommentare und Notizen");
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // The cancel handler never reads its EventArgs, so passing null is harmless.
                buttonCancel_Click(sender, null);
            }
        }

        #endregion events ------------------------------------------------------------- end


        #region designer ------------------------------------------------------------- start

        /// <summary>
        /// InitializeComponent never assigns components, so it stays null and only the base
        /// disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// KeyPreview lets F1 and Escape reach the form while the notes box has focus. The box
        /// accepts Tab and Return as text.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.checkBoxShowWhenOpen = new System.Windows.Forms.CheckBox();
            this.buttonReset = new System.Windows.Forms.Button();
            this.textBoxComment = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(422, 366);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(100, 23);
            this.buttonOk.TabIndex = 6;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(316, 366);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // checkBoxShowWhenOpen
            // 
            this.checkBoxShowWhenOpen.AutoSize = true;
            this.checkBoxShowWhenOpen.Location = new System.Drawing.Point(347, 333);
            this.checkBoxShowWhenOpen.Name = "checkBoxShowWhenOpen";
            this.checkBoxShowWhenOpen.Size = new System.Drawing.Size(175, 17);
            this.checkBoxShowWhenOpen.TabIndex = 3;
            this.checkBoxShowWhenOpen.Text = "anzeigen beim Öffnen der Datei";
            this.checkBoxShowWhenOpen.UseVisualStyleBackColor = true;
            // 
            // buttonReset
            // 
            this.buttonReset.Location = new System.Drawing.Point(27, 366);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(107, 23);
            this.buttonReset.TabIndex = 4;
            this.buttonReset.Text = "zurücksetzen";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // textBoxComment
            // 
            this.textBoxComment.AcceptsReturn = true;
            this.textBoxComment.AcceptsTab = true;
            this.textBoxComment.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxComment.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxComment.Location = new System.Drawing.Point(12, 12);
            this.textBoxComment.Multiline = true;
            this.textBoxComment.Name = "textBoxComment";
            this.textBoxComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxComment.Size = new System.Drawing.Size(510, 302);
            this.textBoxComment.TabIndex = 1;
            // 
            // MVCommentForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(534, 401);
            this.Controls.Add(this.textBoxComment);
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.checkBoxShowWhenOpen);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(550, 440);
            this.MinimumSize = new System.Drawing.Size(550, 440);
            this.Name = "MVCommentForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Kommentare und Notizen";
            this.Load += new System.EventHandler(this.MVFormComment_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormComment_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion designer ------------------------------------------------------------- end

    }
}
