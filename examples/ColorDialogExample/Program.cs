using System;
using System.Windows.Forms;
using ColorDialog;

namespace ColorDialogExample
{
    // opens a form holding one color dialog and a label of its current color.
    static class Program
    {
        /// <summary>
        /// windows forms expects a single-threaded apartment on the ui thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Form form = new Form();
            BaseColorDialog dialog = new BaseColorDialog();
            Label label = new Label();

            label.Top = dialog.Bottom + 4;
            label.AutoSize = true;
            // the handler only updates on a change, so the starting color is written here.
            label.Text = dialog.CurrentColor.ToString();
            dialog.ColorChanged += (sender, e) => label.Text = dialog.CurrentColor.ToString();

            form.Controls.Add(dialog);
            form.Controls.Add(label);
            Application.Run(form);
        }
    }
}
