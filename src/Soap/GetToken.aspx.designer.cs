namespace BrabeFen.Soap
{
    public partial class GetToken
    {
        protected System.Web.UI.WebControls.PlaceHolder ErrorMessage;
        protected System.Web.UI.WebControls.Literal FailureText;
        protected System.Web.UI.WebControls.TextBox txtMrchID;
        protected System.Web.UI.WebControls.TextBox txtTerminalID;
        protected System.Web.UI.WebControls.TextBox txtUserName;
        protected System.Web.UI.WebControls.TextBox txtPSW;
        protected System.Web.UI.WebControls.TextBox txtAmount;
        protected System.Web.UI.WebControls.TextBox txtPayID;
        protected System.Web.UI.WebControls.TextBox txtDocDate;
        protected System.Web.UI.WebControls.TextBox txtExtraInfo;
        protected System.Web.UI.WebControls.TextBox txtPayerNm;
        protected System.Web.UI.WebControls.TextBox txtPayerMobile;
        protected System.Web.UI.WebControls.TextBox txtPayerEmail;
        protected System.Web.UI.WebControls.TextBox txtDscr;
        protected System.Web.UI.WebControls.TextBox txtToken;
    }
}
