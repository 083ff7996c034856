namespace BrabeFen.Rest
{
    public partial class Confirm
    {
        protected System.Web.UI.WebControls.PlaceHolder ErrorMessage;
        protected System.Web.UI.WebControls.TextBox txtMrchID;
        protected System.Web.UI.WebControls.TextBox txtTerminalID;
        protected System.Web.UI.WebControls.TextBox txtKey;
        protected System.Web.UI.WebControls.TextBox txtIV;
        protected System.Web.UI.WebControls.TextBox txtFingrKey;
        protected System.Web.UI.WebControls.TextBox txtToken;
    }
}
