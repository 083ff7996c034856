namespace BrabeFen.Soap
{
    public partial class Confirm
    {
        protected System.Web.UI.WebControls.PlaceHolder ErrorMessage;
        protected System.Web.UI.WebControls.TextBox txtMrchID;
        protected System.Web.UI.WebControls.TextBox txtTerminalID;
        protected System.Web.UI.WebControls.TextBox txtUserName;
        protected System.Web.UI.WebControls.TextBox txtPSW;
        protected System.Web.UI.WebControls.TextBox txtToken;
    }
}
