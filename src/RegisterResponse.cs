/// <summary>
/// Plain holder for a registration reply's player id, usid and friendly code.
/// </summary>
public class RegisterResponse  {

	public int player_id;
	public string usid;
	public string friendly_code;
	
	public RegisterResponse(){
	
	}
}
