/*
 * Settings form contract. Location, WindowState, Size, Show and Hide have the same names and types
 * as members of System.Windows.Forms.Form, so a Form subclass meets those members without writing
 * them.
 */
using System.Windows.Forms;
using System.Drawing;

namespace alvoLin
{
    public interface ISettingsForm
    {
        void setDelegates(IConnectForm connectForm, ILogger log);
        void setControlsEnabled(bool isEnabled);
        void updateUIonLoad();

        void updateVNCPasswordTextBox();
        void showWarning( bool visible );

        void setConnectionMethods(bool isGmail);

        Point Location { get; set; }
        System.Windows.Forms.FormWindowState WindowState { get; set; }
        Size Size { get; set; }

        void Show();
        void Hide();
    }
}
