using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RalneMex;

public partial class MVFormLegendPlot
{
    private IContainer components = null;
    private Button buttonOk;
    private Button buttonCancel;

    private Button buttonSet;

    private ComboBox comboBoxName;

    private Label labelText;

    private Label labelPlot;
    private Label labelActive;

    private CheckBox checkBoxActive;

    private TextBox textBoxPosition;

    private Label labelPosition;

    private GroupBox groupBox1;

    private MVTextBoxGreek textBoxTextGreek;

    private ComboBox comboBoxMethod;

    private Label labelMethod;
    private Label labelAddFctType;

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
        this.buttonOk = new Button();
        this.buttonCancel = new Button();
        this.buttonSet = new Button();
        this.comboBoxName = new ComboBox();
        this.labelText = new Label();
        this.labelPlot = new Label();
        this.labelActive = new Label();
        this.checkBoxActive = new CheckBox();
        this.textBoxPosition = new TextBox();
        this.labelPosition = new Label();
        this.groupBox1 = new GroupBox();
        this.textBoxTextGreek = new MVTextBoxGreek();
        this.comboBoxMethod = new ComboBox();
        this.labelMethod = new Label();
        this.labelAddFctType = new Label();
        this.groupBox1.SuspendLayout();
        base.SuspendLayout();
        this.buttonOk.Location = new Point(282, 253);
        this.buttonOk.Name = "buttonOk";
        this.buttonOk.Size = new Size(160, 23);
        this.buttonOk.TabIndex = 20;
        this.buttonOk.Text = "ok";
        this.buttonOk.UseVisualStyleBackColor = true;
        this.buttonOk.Click += this.buttonOk_Click;
        this.buttonCancel.Location = new Point(51, 253);
        this.buttonCancel.Name = "buttonCancel";
        this.buttonCancel.Size = new Size(160, 23);
        this.buttonCancel.TabIndex = 19;
        this.buttonCancel.Text = "abbrechen";
        this.buttonCancel.UseVisualStyleBackColor = true;
        this.buttonCancel.Click += this.buttonCancel_Click;
        this.buttonSet.Location = new Point(380, 28);
        this.buttonSet.Name = "buttonSet";
        this.buttonSet.Size = new Size(75, 21);
        this.buttonSet.TabIndex = 18;
        this.buttonSet.Text = "setzen";
        this.buttonSet.UseVisualStyleBackColor = true;
        this.buttonSet.Click += this.buttonSet_Click;
        this.comboBoxName.FormattingEnabled = true;
        this.comboBoxName.ImeMode = ImeMode.NoControl;
        this.comboBoxName.Location = new Point(135, 28);
        this.comboBoxName.MaxLength = 48;
        this.comboBoxName.Name = "comboBoxName";
        this.comboBoxName.Size = new Size(198, 21);
        this.comboBoxName.TabIndex = 8;
        this.comboBoxName.SelectedIndexChanged += this.comboBoxName_SelectedIndexChanged;
        this.labelText.AutoSize = true;
        this.labelText.Location = new Point(9, 58);
        this.labelText.Name = "labelText";
        this.labelText.Size = new Size(31, 13);
        this.labelText.TabIndex = 14;
        this.labelText.Text = "Text:";
        this.labelPlot.AutoSize = true;
        this.labelPlot.Location = new Point(42, 31);
        this.labelPlot.Name = "labelPlot";
        this.labelPlot.Size = new Size(28, 13);
        this.labelPlot.TabIndex = 7;
        this.labelPlot.Text = "Plot:";
        this.labelActive.AutoSize = true;
        this.labelActive.Location = new Point(9, 28);
        this.labelActive.Name = "labelActive";
        this.labelActive.Size = new Size(33, 13);
        this.labelActive.TabIndex = 12;
        this.labelActive.Text = "aktiv:";
        this.checkBoxActive.AutoSize = true;
        this.checkBoxActive.Location = new Point(102, 28);
        this.checkBoxActive.Name = "checkBoxActive";
        this.checkBoxActive.Size = new Size(15, 14);
        this.checkBoxActive.TabIndex = 13;
        this.checkBoxActive.UseVisualStyleBackColor = true;
        this.textBoxPosition.Location = new Point(102, 85);
        this.textBoxPosition.MaxLength = 3;
        this.textBoxPosition.Name = "textBoxPosition";
        this.textBoxPosition.Size = new Size(58, 20);
        this.textBoxPosition.TabIndex = 17;
        this.labelPosition.AutoSize = true;
        this.labelPosition.Location = new Point(9, 88);
        this.labelPosition.Name = "labelPosition";
        this.labelPosition.Size = new Size(47, 13);
        this.labelPosition.TabIndex = 16;
        this.labelPosition.Text = "Position:";
        this.groupBox1.Controls.Add(this.textBoxTextGreek);
        this.groupBox1.Controls.Add(this.labelActive);
        this.groupBox1.Controls.Add(this.labelText);
        this.groupBox1.Controls.Add(this.checkBoxActive);
        this.groupBox1.Controls.Add(this.labelPosition);
        this.groupBox1.Controls.Add(this.textBoxPosition);
        this.groupBox1.Location = new Point(35, 101);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new Size(322, 127);
        this.groupBox1.TabIndex = 11;
        this.groupBox1.TabStop = false;
        this.groupBox1.Text = "Legendeneintrag";
        this.textBoxTextGreek.AcceptsReturn = false;
        this.textBoxTextGreek.AcceptsTab = false;
        this.textBoxTextGreek.Font = new Font("Microsoft Sans Serif", 8.25f);
        this.textBoxTextGreek.ImeMode = ImeMode.NoControl;
        this.textBoxTextGreek.IsReadOnly = false;
        this.textBoxTextGreek.Location = new Point(102, 51);
        this.textBoxTextGreek.Margin = new Padding(0);
        this.textBoxTextGreek.MaxLength = 32767;
        this.textBoxTextGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
        this.textBoxTextGreek.Name = "textBoxTextGreek";
        this.textBoxTextGreek.ScrollBars = ScrollBars.None;
        this.textBoxTextGreek.Size = new Size(172, 23);
        this.textBoxTextGreek.TabIndex = 15;
        this.textBoxTextGreek.WordWrap = false;
        this.comboBoxMethod.FormattingEnabled = true;
        this.comboBoxMethod.Location = new Point(194, 64);
        this.comboBoxMethod.MaxLength = 48;
        this.comboBoxMethod.Name = "comboBoxMethod";
        this.comboBoxMethod.Size = new Size(139, 21);
        this.comboBoxMethod.TabIndex = 10;
        this.comboBoxMethod.SelectedIndexChanged += this.comboBoxMethod_SelectedIndexChanged;
        this.labelMethod.AutoSize = true;
        this.labelMethod.Location = new Point(132, 67);
        this.labelMethod.Name = "labelMethod";
        this.labelMethod.Size = new Size(56, 13);
        this.labelMethod.TabIndex = 9;
        this.labelMethod.Text = "Verfahren:";
        this.labelAddFctType.AutoSize = true;
        this.labelAddFctType.Location = new Point(350, 67);
        this.labelAddFctType.Name = "labelAddFctType";
        this.labelAddFctType.Size = new Size(67, 13);
        this.labelAddFctType.TabIndex = 21;
        this.labelAddFctType.Text = "addFct-Type";
        base.AutoScaleDimensions = new SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.ClientSize = new Size(496, 311);
        base.Controls.Add(this.labelAddFctType);
        base.Controls.Add(this.comboBoxMethod);
        base.Controls.Add(this.labelMethod);
        base.Controls.Add(this.groupBox1);
        base.Controls.Add(this.buttonOk);
        base.Controls.Add(this.buttonCancel);
        base.Controls.Add(this.buttonSet);
        base.Controls.Add(this.comboBoxName);
        base.Controls.Add(this.labelPlot);
        this.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        base.KeyPreview = true;
        this.MaximumSize = new Size(512, 350);
        this.MinimumSize = new Size(512, 350);
        base.Name = "MVFormLegendPlot";
        base.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Legende";
        base.KeyDown += this.MVLegendForm_KeyDown;
        this.groupBox1.ResumeLayout(false);
        this.groupBox1.PerformLayout();
        base.ResumeLayout(false);
        base.PerformLayout();
    }
}
