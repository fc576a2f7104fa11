/// <summary>
/// Named error texts for account, company, licence, password, usid, username, email and pseudo
/// failures. The fields are static but not readonly, so any code can reassign them. Some texts end
/// in " !" and others do not, so any exact string match must keep that spelling.
/// </summary>
public class ResponseErrors 
{  
  public ResponseErrors()
    {
        
    }

    
    public static string ACCOUNT_INCORRECT = "INCORRECT ACCOUNT";
	public static string COMPANY_INCORRECT = "INCORRECT COMPANY";
	public static string INCORRECT_LICENCE = "INCORRECT LICENCE";
	public static string PASSWORD_INCORRECT = "INCORRECT PASSWORD";
	public static string USID_INCORRECT = "INCORRECT USID";
	
	public static string USERNAME_INVALID = "INVALID USERNAME !";
	public static string USERNAME_TAKEN = "TAKEN USERNAME !";
	public static string MAIL_TAKEN = "TAKEN EMAIL !";
	public static string MAIL_INVALID = "INVALID EMAIL !";
	public static string PSEUDO_INVALID = "INVALID PSEUDO !";
	public static string USERNAME_TOO_SHORT ="USERNAME TOO SHORT";
	public static string USERNAME_TOO_LONG = "USERNAME TOO LONG";
	public static string PSEUDO_TOO_SHORT ="PSEUDO TOO SHORT";
	public static string PSEUDO_TOO_LONG = "PSEUDO TOO LONG";
	public static string WRONG_PASSWORD = "WRONG PASSWORD FOR THIS ACCOUNT";
}
