/*
 * Shows three top-docked buttons that each open a picker and, on OK, hand the chosen paths to a
 * modal frmAddPWD that locks or unlocks them.
 */
using System.Windows.Forms;
namespace PowerDelete
{
    public class Form1 : Form
    {
        public Form1()
        {
            AddButton("Lock files...", new OpenFileDialog { Multiselect = true }, true);
            AddButton("Lock folder...", new FolderBrowserDialog(), true);
            AddButton("Unlock...", new OpenFileDialog { Multiselect = true, Filter = "*.pff|*.pff" }, false);
        }

        void AddButton(string text, CommonDialog dialog, bool lockFiles)
        {
            var button = new Button { Text = text, Dock = DockStyle.Top };
            Controls.Add(button);
            button.Click += delegate
            {
                // File pickers pass all their selected names; a folder picker's single path is
                // wrapped in an array.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    new frmAddPWD((dialog as OpenFileDialog)?.FileNames ?? new[] { ((FolderBrowserDialog)dialog).SelectedPath }, lockFiles).ShowDialog(this);
            };
        }
    }
}
