/// <summary>
/// Plain data holder for a login reply: player identity, account and game settings, progression and
/// company fields. creation_time stays -1 until it is set.
/// </summary>
public class LoginResponse  {

	public int player_id;
	public string username;
	public string usid;
	public string pseudo;
	public string mail;
	public int birthdate;
	public int game_type;
	public int game_mode;
	public string survey_one;
	public int survey_two;
	public string progression;
	public string friendly_code;
	public long creation_time = -1;
	public string push_id;
	public int company_FK;
	//company
	public string name;
	public string presentation;
	public string logoURL;

	public LoginResponse(){
	
	}
}
