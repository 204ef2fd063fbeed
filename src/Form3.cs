/*
 * Provides a small fixed-size window that rewrites one player's save file in the current
 * directory's save folder, and optionally the version lines of Profiles.ini, to the game version
 * typed in. InitializeComponent builds the controls, and the Button1 property setter attaches
 * Button1_Click, so the whole conversion runs synchronously on the UI thread when Convert is
 * clicked. The handler reads the save into a 13-slot array, closes it, then truncates and rewrites
 * it. CheckBox2 chooses whether slots 3 to 12 are XOR-encoded with 13335 on the way out. The
 * progress bar covers reading in its first half and writing in its second.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace WindowsApplication1
{
    [DesignerGenerated]
    public class Form3 : Form
    {
        private IContainer components;
        [AccessedThroughProperty("Label1")]
        private Label _Label1;
        [AccessedThroughProperty("GroupBox1")]
        private GroupBox _GroupBox1;
        [AccessedThroughProperty("Button1")]
        private Button _Button1;
        [AccessedThroughProperty("ProgressBar1")]
        private ProgressBar _ProgressBar1;
        [AccessedThroughProperty("TextBox2")]
        private TextBox _TextBox2;
        [AccessedThroughProperty("Label3")]
        private Label _Label3;
        [AccessedThroughProperty("TextBox1")]
        private TextBox _TextBox1;
        [AccessedThroughProperty("CheckBox1")]
        private CheckBox _CheckBox1;
        [AccessedThroughProperty("Label2")]
        private Label _Label2;
        [AccessedThroughProperty("CheckBox2")]
        private CheckBox _CheckBox2;
        /// <summary>
        /// Static, so it is shared by every Form3 instance; it holds weak references so that
        /// listing a form does not keep it alive, and every access goes through the lock below.
        /// </summary>
        private static List<WeakReference> __ENCList = new List<WeakReference>();
        [DebuggerNonUserCode]
        public Form3()
        {
            // Registration happens before InitializeComponent, so the instance is listed even if
            // building the controls throws.
            Form3.__ENCAddToList(this);
            this.InitializeComponent();
        }
        [DebuggerNonUserCode]
        private static void __ENCAddToList(object value)
        {
            lock (Form3.__ENCList)
            {
                // Dead entries are compacted only when the list is full, which keeps each Add
                // cheap until then.
                if (Form3.__ENCList.Count == Form3.__ENCList.Capacity)
                {
                    int NewIndex = 0;
                    int count = Form3.__ENCList.Count;
                    int i = 0;
                    // Live references are shifted down over dead ones, keeping their order;
                    // NewIndex counts the survivors.
                    while (i < count)
                    {
                        if (!Form3.__ENCList[i].IsAlive)
                        {
                            i++;
                            continue;
                        }
                        if (i != NewIndex)
                        {
                            Form3.__ENCList[NewIndex] = Form3.__ENCList[i];
                        }
                        NewIndex++;
                        i++;
                    }
                    // Example: capacity 4 holding 2 dead entries leaves 2 survivors and capacity
                    // 2, so the next Add has to grow the list again.
                    Form3.__ENCList.RemoveRange(NewIndex, checked(Form3.__ENCList.Count - NewIndex));
                    Form3.__ENCList.Capacity = Form3.__ENCList.Count;
                }
                Form3.__ENCList.Add(new WeakReference(value));
            }
        }
        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && this.components != null)
                {
                    this.components.Dispose();
                }
            }
            finally
            {
                // The finally runs the base disposal even when disposing the components throws.
                base.Dispose(disposing);
            }
        }
        /// <summary>
        /// Creates and places every control between SuspendLayout and ResumeLayout; the defaults
        /// matter to the click handler: TextBox1 "1.28" is the version that gets written, TextBox2
        /// "Player" names the save file, and CheckBox1 starts checked.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(Form3));
            this.Label1 = new Label();
            this.GroupBox1 = new GroupBox();
            this.CheckBox2 = new CheckBox();
            this.Button1 = new Button();
            this.ProgressBar1 = new ProgressBar();
            this.TextBox2 = new TextBox();
            this.Label3 = new Label();
            this.TextBox1 = new TextBox();
            this.CheckBox1 = new CheckBox();
            this.Label2 = new Label();
            this.GroupBox1.SuspendLayout();
            this.SuspendLayout();
            this.Label1.AutoSize = true;
            this.Label1.Location = new Point(9, 9);
            this.Label1.Name = "Label1";
            this.Label1.Size = new Size(207, 13);
            this.Label1.TabIndex = 0;
            this.Label1.Text = "Triangle Wars Multiplayer Player Converter";
            this.GroupBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.GroupBox1.Controls.Add(this.CheckBox2);
            this.GroupBox1.Controls.Add(this.Button1);
            this.GroupBox1.Controls.Add(this.ProgressBar1);
            this.GroupBox1.Controls.Add(this.TextBox2);
            this.GroupBox1.Controls.Add(this.Label3);
            this.GroupBox1.Controls.Add(this.TextBox1);
            this.GroupBox1.Controls.Add(this.CheckBox1);
            this.GroupBox1.Controls.Add(this.Label2);
            this.GroupBox1.Location = new Point(12, 25);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Size = new Size(268, 194);
            this.GroupBox1.TabIndex = 1;
            this.GroupBox1.TabStop = false;
            this.GroupBox1.Text = "Converter";
            this.CheckBox2.AutoSize = true;
            this.CheckBox2.Location = new Point(136, 69);
            this.CheckBox2.Name = "CheckBox2";
            this.CheckBox2.Size = new Size(126, 17);
            this.CheckBox2.TabIndex = 7;
            this.CheckBox2.Text = "Old was unencrypted";
            this.CheckBox2.UseVisualStyleBackColor = true;
            this.Button1.Location = new Point(6, 147);
            this.Button1.Name = "Button1";
            this.Button1.Size = new Size(256, 39);
            this.Button1.TabIndex = 6;
            this.Button1.Text = "Convert";
            this.Button1.UseVisualStyleBackColor = true;
            this.ProgressBar1.Location = new Point(6, 118);
            this.ProgressBar1.Name = "ProgressBar1";
            this.ProgressBar1.Size = new Size(256, 23);
            this.ProgressBar1.TabIndex = 5;
            this.TextBox2.Location = new Point(6, 92);
            this.TextBox2.Name = "TextBox2";
            this.TextBox2.Size = new Size(256, 20);
            this.TextBox2.TabIndex = 4;
            this.TextBox2.Text = "Player";
            this.Label3.AutoSize = true;
            this.Label3.Location = new Point(3, 70);
            this.Label3.Name = "Label3";
            this.Label3.Size = new Size(67, 13);
            this.Label3.TabIndex = 3;
            this.Label3.Text = "Player Name";
            this.TextBox1.Location = new Point(6, 47);
            this.TextBox1.Name = "TextBox1";
            this.TextBox1.Size = new Size(256, 20);
            this.TextBox1.TabIndex = 2;
            this.TextBox1.Text = "1.28";
            this.CheckBox1.AutoSize = true;
            this.CheckBox1.Checked = true;
            this.CheckBox1.CheckState = CheckState.Checked;
            this.CheckBox1.Location = new Point(144, 19);
            this.CheckBox1.Name = "CheckBox1";
            this.CheckBox1.Size = new Size(118, 17);
            this.CheckBox1.TabIndex = 1;
            this.CheckBox1.Text = "Convert Profiles.cfg";
            this.CheckBox1.UseVisualStyleBackColor = true;
            this.Label2.AutoSize = true;
            this.Label2.Location = new Point(6, 20);
            this.Label2.Name = "Label2";
            this.Label2.Size = new Size(73, 13);
            this.Label2.TabIndex = 0;
            this.Label2.Text = "Game Version";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(292, 231);
            base.Controls.Add(this.GroupBox1);
            base.Controls.Add(this.Label1);
            base.FormBorderStyle = FormBorderStyle.Fixed3D;
            base.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.Name = "Form3";
            this.Text = "Player Converter";
            this.GroupBox1.ResumeLayout(false);
            this.GroupBox1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
        internal virtual Label Label1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label1;
            }
            // Synchronized locks on this form instance, so concurrent assignments to any of these
            // properties run one at a time.
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                this._Label1 = value;
            }
        }
        internal virtual GroupBox GroupBox1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._GroupBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                this._GroupBox1 = value;
            }
        }
        internal virtual Button Button1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Button1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                // Delegates built from the same target and method compare equal, so the -= below
                // removes the handler that an earlier assignment added.
                EventHandler handler = new EventHandler(this.Button1_Click);
                if (this._Button1 != null)
                {
                    this._Button1.Click -= handler;
                }
                this._Button1 = value;
                if (this._Button1 != null)
                {
                    this._Button1.Click += handler;
                }
            }
        }
        internal virtual ProgressBar ProgressBar1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._ProgressBar1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                this._ProgressBar1 = value;
            }
        }
        internal virtual TextBox TextBox2
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TextBox2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                this._TextBox2 = value;
            }
        }
        internal virtual Label Label3
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label3;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                this._Label3 = value;
            }
        }
        internal virtual TextBox TextBox1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._TextBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                this._TextBox1 = value;
            }
        }
        internal virtual CheckBox CheckBox1
        {
            [DebuggerNonUserCode]
            get
            {
                return this._CheckBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                this._CheckBox1 = value;
            }
        }
        internal virtual Label Label2
        {
            [DebuggerNonUserCode]
            get
            {
                return this._Label2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                this._Label2 = value;
            }
        }
        internal virtual CheckBox CheckBox2
        {
            [DebuggerNonUserCode]
            get
            {
                return this._CheckBox2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                this._CheckBox2 = value;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private void Button1_Click(object sender, EventArgs e)
        {
            this.ProgressBar1.Value = 0;
            // CurDir is the process's current directory, so a name of "Player" opens <current
            // directory>\save\Player.dat.
            string savePath = FileSystem.CurDir() + "\\save\\" + this.TextBox2.Text + ".dat";
            // Open throws when no save exists under that player name, before anything is written.
            FileStream readStream = new FileStream(savePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            StreamReader reader = new StreamReader(readStream);
            // Slots 1 to 12 hold the save's lines; slot 0 is never used.
            string[] lines = new string[13];
            if (this.CheckBox2.Checked)
            {
                for (int index = 2; index <= 11; index++)
                {
                    // Covers about 4 to 42 percent: index 2 gives 1/24 of 100 = 4.17, rounded to
                    // 4; index 11 gives 41.67, rounded to 42.
                    this.ProgressBar1.Value = checked((int)Math.Round((index - 1) / 12.0 / 2.0 * 100.0));
                    lines[index] = reader.ReadLine();
                    if (index == 2)
                    {
                        lines[index] = this.TextBox1.Text;
                    }
                }
                // The first and last slots are not read in this mode; both are filled with 13335.
                lines[1] = Conversions.ToString(13335);
                lines[12] = Conversions.ToString(13335);
            }
            else
            {
                // Slot 1 keeps the file's first line; the file's second line is read and then
                // replaced by the version.
                for (int index = 1; index <= 12; index++)
                {
                    // Math.Round rounds halves to even, so index 3 gives 12.5 and shows 12; index
                    // 12 reaches 50.
                    this.ProgressBar1.Value = checked((int)Math.Round(index / 12.0 / 2.0 * 100.0));
                    lines[index] = reader.ReadLine();
                    if (index == 2)
                    {
                        lines[index] = this.TextBox1.Text;
                    }
                }
            }
            // Both handles must be closed first, because the read stream was opened with
            // FileShare.None and the FileMode.Create open below would otherwise fail.
            reader.Close();
            readStream.Close();
            // FileMode.Create truncates the save, so all content must already be in the array,
            // and every slot that is re-encoded must parse as a whole number before that.
            if (this.CheckBox2.Checked)
            {
                for (int index = 3; index <= 12; index++)
                {
                    Conversions.ToLong(lines[index]);
                }
            }
            FileStream writeStream = new FileStream(savePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
            StreamWriter writer = new StreamWriter(writeStream);
            for (int index = 1; index <= 12; index++)
            {
                // Covers the second half: index 1 gives 54.17, rounded to 54; index 3 gives 62.5,
                // rounded to 62; index 12 gives 100.
                this.ProgressBar1.Value = checked((int)Math.Round((index / 12.0 / 2.0 + 0.5) * 100.0));
                // Slot 1, whose value is 13335, and slot 2, the version text, are always written
                // as plain text.
                if (this.CheckBox2.Checked && index != 1 && index != 2)
                {
                    // Each line has parsed as a whole number above; a null slot from a short file
                    // also goes through ToLong. Slot 12 holds "13335", so it is written
                    // as 13335 ^ 13335 = 0.
                    string encoded = Conversions.ToString(Conversions.ToLong(lines[index]) ^ 13335L);
                    writer.WriteLine(encoded);
                }
                else
                {
                    // A slot left null by a short file is written as an empty line.
                    writer.WriteLine(lines[index]);
                }
            }
            writer.Close();
            writeStream.Close();
            // Profiles.ini is copied to temp.ini, then recreated line by line from that copy, so
            // the original content is still readable while the file is truncated.
            if (this.CheckBox1.Checked)
            {
                FileSystem.FileCopy(FileSystem.CurDir() + "\\profiles.ini", FileSystem.CurDir() + "\\temp.ini");
                FileStream tempStream = new FileStream(FileSystem.CurDir() + "\\temp.ini", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                FileStream profileStream = new FileStream(FileSystem.CurDir() + "\\Profiles.ini", FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                StreamReader tempReader = new StreamReader(tempStream);
                StreamWriter profileWriter = new StreamWriter(profileStream);
                while (!tempReader.EndOfStream)
                {
                    string line = tempReader.ReadLine();
                    // InStr returns 0 when the text is not found. Because it matches anywhere in
                    // the lowercased line, "gameVersion=2" is also replaced, becoming
                    // "Version=1.28" with the default version.
                    if (Strings.InStr(Strings.LCase(line), "version=", CompareMethod.Text) != 0)
                    {
                        line = "Version=" + this.TextBox1.Text;
                    }
                    profileWriter.WriteLine(line);
                }
                // Every handle is closed before Kill, since temp.ini was opened with
                // FileShare.None and could not be deleted while still open.
                tempReader.Close();
                profileWriter.Close();
                tempStream.Close();
                profileStream.Close();
                FileSystem.Kill(FileSystem.CurDir() + "\\temp.ini");
            }
        }
    }
}
