using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The class declares no fields: every request's inputs are literals inside its coroutine, so
/// changing what is sent means editing that coroutine.
/// </summary>
public class bdLinkTestClass : MonoBehaviour
{
	/// <summary>
	/// Each public method only starts its coroutine on this component and returns at once; the
	/// request runs across later frames and stops if the GameObject is deactivated or this
	/// component is destroyed.
	/// </summary>
	public void sendUser(){
        StartCoroutine(CreateUserCoroutine());
    }
    public void askAccesibleValues()
    {
        StartCoroutine(askAccesibleValuesCoroutine());
    }
    public void login()
    {
        StartCoroutine(loginCoroutine());
    }
    public void fbLogin()
    {
        StartCoroutine(fbLoginCoroutine());
    }
    public void resetPassword()
    {
        StartCoroutine(resetPasswordCoroutine());
    }
    public void sendEvent()
    {
        StartCoroutine(CreateEventCoroutine());
    }
    public void askServerTime()
    {
        StartCoroutine(askServerTimeCoroutine());
    }
    public void askProgression()
    {
        StartCoroutine(askProgressionCoroutine());
    }
    public void setProgression()
    {
        StartCoroutine(setProgressionCoroutine());
    }
    public void getSurveys()
    {
        StartCoroutine(getSurveysCoroutine());
    }
    public void setSurveys()
    {
        StartCoroutine(setSurveysCoroutine());
    }
    public void setUsername()
    {
        StartCoroutine(setUsernameCoroutine());
    }
    public void setPassword()
    {
        StartCoroutine(setPasswordCoroutine());
    }
    public void getPseudo()
    {
        StartCoroutine(getPseudoCoroutine());
    }
    public void setPseudo()
    {
        StartCoroutine(setPseudoCoroutine());
    }
    public void getValues()
    {
        StartCoroutine(getValuesCoroutine());
    }
    public void setValues()
    {
        StartCoroutine(setValuesCoroutine());
    }

    // USERS
    IEnumerator CreateUserCoroutine(){
        // The int overloads of AddField, used here for fbid, birthdate and last_saved_time, still
        // send text, so -1 reaches the server as the string "-1".
        WWWForm form = new WWWForm();
        form.AddField("username", "thastGuys");
        form.AddField("pseudo", "Yggddrasil");
        form.AddField("pass", "PASSWORD_HASH_PLACEHOLDER");
        form.AddField("fbid", -1);
        form.AddField("mail", "tester@studio.example");
        form.AddField("birthdate", 802605600);
        form.AddField("gender", "men");
        form.AddField("game_type", "0");
        form.AddField("game_mode", "0");
        form.AddField("survey_one", "{}");
        form.AddField("survey_two", "0");
        form.AddField("progression", "{}");
        form.AddField("last_saved_time", -1);
        form.AddField("push_id", "dfg66a5gdf564g");
        // Waiting one frame means the request is created on the frame after sendUser is called,
        // not during it.
        yield return null;
        // Passing a form makes WWW send a POST with these fields as its body, to the URL
        // DataBaseWeblink returns for the createPlayer entry.
        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.createPlayer,true), form);
        // Yielding the WWW suspends the coroutine until the download has finished or failed; only
        // after that are error and text meaningful.
        yield return www;

        // This runs before the check, so on success it prints an empty or null error.
        Debug.Log(www.error);
        // A null or empty error means the request completed; when the request fails, error is
        // filled instead and the body is not parsed.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
        }
        else
        {
            // JsonUtility matches JSON keys to Response's field names, and keys missing from the
            // body leave those fields at their defaults. A body that is not JSON throws here,
            // which ends this coroutine with nothing more logged.
            Response r = JsonUtility.FromJson<Response>(www.text);
            Debug.Log("success : " + r.success);
            Debug.Log("info : " + r.information);
            Debug.Log("answer : " + r.answer);
        }
    }
    /// <summary>
    /// Sends a smaller identity set than user creation, with no password, to the
    /// accesiblePlayerValues entry, and handles the reply the same way.
    /// </summary>
    IEnumerator askAccesibleValuesCoroutine()
    {
        WWWForm form = new WWWForm();
        form.AddField("username", "thastGuys");
        form.AddField("pseudo", "Yggddrasil");
        form.AddField("mail", "tester@studio.example");
        form.AddField("birthdate", 802605600);
        yield return null;

        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.accesiblePlayerValues, true), form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
        }
        else
        {
            Response r = JsonUtility.FromJson<Response>(www.text);
            Debug.Log("success : " + r.success);
            Debug.Log("info : " + r.information);
            Debug.Log("answer : " + r.answer);
        }
    }
    /// <summary>
    /// Only username and pass are sent. The parsed answer is logged, not stored, so nothing from
    /// the reply outlives this coroutine.
    /// </summary>
    IEnumerator loginCoroutine()
    {
        WWWForm form = new WWWForm();
        form.AddField("username", "thastGuys");
        form.AddField("pass", "PASSWORD_PLACEHOLDER");
        yield return null;

        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.login, true), form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
        }
        else
        {
            Response r = JsonUtility.FromJson<Response>(www.text);
            Debug.Log("success : " + r.success);
            Debug.Log("info : " + r.information);
            Debug.Log("answer : " + r.answer);
        }
    }
    IEnumerator fbLoginCoroutine()
    {
        WWWForm form = new WWWForm();
        form.AddField("fbID", "42342423");
        form.AddField("fbToken", "3423523");
        yield return null;

        // The two form fields go to the fbLogin entry; the reply handling below is the first one
        // here to guard the parse.
        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.fbLogin, true), form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
        }
        else
        {
            // If the body is not valid JSON, the parse throws and the catch logs the raw text, so
            // the server's reply is still visible.
            try
            {
                Response r = JsonUtility.FromJson<Response>(www.text);
                Debug.Log("success : " + r.success);
                Debug.Log("info : " + r.information);
                Debug.Log("answer : " + r.answer);

            }
            catch
            {
                Debug.Log(www.text);
            }
        }
    }
    IEnumerator resetPasswordCoroutine()
    {
        WWWForm form = new WWWForm();
        form.AddField("username", "thastGuys");
        form.AddField("mail", "tester2@studio.example");
        yield return null;

        // There is no try around this reply's parse, so a non-JSON body throws out of the
        // coroutine.
        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.resetPassword, true), form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
        }
        else
        {
            Response r = JsonUtility.FromJson<Response>(www.text);
            Debug.Log("success : " + r.success);
            Debug.Log("info : " + r.information);
            Debug.Log("answer : " + r.answer);
        }
    }

    // EVENTS
    IEnumerator CreateEventCoroutine()
    {
        WWWForm form = new WWWForm();
        form.AddField("usid", "YggdrasilYggd@sil");
        form.AddField("category", 0);
        form.AddField("type", 0);
        // The numeric value fields all go through the int overload, so integer_value, float_value
        // and string_value each arrive as the text "-1".
        form.AddField("integer_value", -1);
        form.AddField("float_value", -1);
        form.AddField("string_value", -1);
        // Gives whole seconds since the Unix epoch: subtracting the epoch gives a TimeSpan, and a
        // TotalSeconds of 90.7 floors to 90 and is sent as "90". Subtraction ignores
        // DateTime.Kind, so the result is in UTC only because UtcNow is used.
        form.AddField("timestamp", Math.Floor((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString());

        yield return null;
        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.createEvent, true), form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
        }
        else
        {
            Response r = JsonUtility.FromJson<Response>(www.text);
            Debug.Log("success : " + r.success);
            Debug.Log("info : " + r.information);
            Debug.Log("answer : " + r.answer);
        }
    }
    IEnumerator askServerTimeCoroutine()
    {
        // No form is passed, so WWW sends a plain GET. There is also no frame wait, so the request
        // starts in the same frame askServerTime is called.
        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.getTime, true));
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
        }
        else
        {
            // As in the other unguarded coroutines, a reply that is not JSON throws here and ends
            // the coroutine.
            Response r = JsonUtility.FromJson<Response>(www.text);
            Debug.Log("success : " + r.success);
            Debug.Log("info : " + r.information);
            Debug.Log("answer : " + r.answer);
        }
    }

    // PROGRESSION
    IEnumerator askProgressionCoroutine()
    {
        // The progression, survey and setting calls all identify the player with the same username
        // and usid pair.
        WWWForm form = new WWWForm();
        form.AddField("username", "thastGuys");
        form.AddField("usid", "USID_PLACEHOLDER");

        yield return null;
        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.getProgression, true), form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
        }
        else
        {
            // The guarded parse means a plain-text or HTML reply is still logged in full rather
            // than lost to an exception.
            try
            {
                Response r = JsonUtility.FromJson<Response>(www.text);
                Debug.Log("success : " + r.success);
                Debug.Log("info : " + r.information);
                Debug.Log("answer : " + r.answer);
            }
            catch
            {
                Debug.Log(www.text);
            }
        }
    }
    IEnumerator setProgressionCoroutine()
    {
        WWWForm form = new WWWForm();
        form.AddField("username", "thastGuys");
        form.AddField("usid", "USID_PLACEHOLDER");
        // The escaped quotes make this value the text {"toto": "Jhon" }. It is a JSON object
        // carried as one opaque string, not as nested form fields.
        form.AddField("progression", "{\"toto\": \"Jhon\" }");

        yield return null;
        // The request goes to the setProgression entry, and the same two identity fields as the
        // read precede the new value.
        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.setProgression, true), form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
        }
        else
        {
            try
            {
                Response r = JsonUtility.FromJson<Response>(www.text);
                Debug.Log("success : " + r.success);
                Debug.Log("info : " + r.information);
                Debug.Log("answer : " + r.answer);
            }
            catch
            {
                Debug.Log(www.text);
            }
        }
    }

    // SURVEYS
    IEnumerator getSurveysCoroutine()
    {
        // Asks for the surveys using only the identity pair; the reply is logged the same way as
        // the progression read.
        WWWForm form = new WWWForm();
        form.AddField("username", "thastGuys");
        form.AddField("usid", "USID_PLACEHOLDER");

        yield return null;
        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.getSurveys, true), form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
        }
        else
        {
            try
            {
                Response r = JsonUtility.FromJson<Response>(www.text);
                Debug.Log("success : " + r.success);
                Debug.Log("info : " + r.information);
                Debug.Log("answer : " + r.answer);
            }
            catch
            {
                Debug.Log(www.text);
            }
        }
    }
    IEnumerator setSurveysCoroutine()
    {
        WWWForm form = new WWWForm();
        form.AddField("username", "thastGuys");
        form.AddField("usid", "USID_PLACEHOLDER");
        // survey_one carries JSON text while survey_two uses the int overload and arrives as "-1",
        // the same pairing of an object-like string and a scalar that sendUser uses.
        form.AddField("survey_one", "{\"toto\": \"carmack\" }");
        form.AddField("survey_two", -1);

        yield return null;
        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.setSurveys, true), form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
        }
        else
        {
            try
            {
                Response r = JsonUtility.FromJson<Response>(www.text);
                Debug.Log("success : " + r.success);
                Debug.Log("info : " + r.information);
                Debug.Log("answer : " + r.answer);
            }
            catch
            {
                Debug.Log(www.text);
            }
        }
    }

    // SETTING
    IEnumerator setUsernameCoroutine()
    {
        // The current username, usid and pass are sent with new_username, so one POST carries both
        // the old and the new name.
        WWWForm form = new WWWForm();
        form.AddField("username", "thastGuys");
        form.AddField("usid", "USID_PLACEHOLDER");
        form.AddField("pass", "PASSWORD_HASH_PLACEHOLDER");
        form.AddField("new_username", "thastGuys2");

        yield return null;
        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.setUsername, true), form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
        }
        else
        {
            try
            {
                Response r = JsonUtility.FromJson<Response>(www.text);
                Debug.Log("success : " + r.success);
                Debug.Log("info : " + r.information);
                Debug.Log("answer : " + r.answer);
            }
            catch
            {
                Debug.Log(www.text);
            }
        }
    }
    IEnumerator setPasswordCoroutine()
    {
        // pass and new_pass are sent exactly as written; nothing here transforms them before they
        // go into the form.
        WWWForm form = new WWWForm();
        form.AddField("username", "thastGuys");
        form.AddField("usid", "USID_PLACEHOLDER");
        form.AddField("pass", "PASSWORD_HASH_PLACEHOLDER");
        form.AddField("new_pass", "NEW_PASSWORD_HASH_PLACEHOLDER");

        yield return null;
        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.setPassword, true), form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
        }
        else
        {
            try
            {
                Response r = JsonUtility.FromJson<Response>(www.text);
                Debug.Log("success : " + r.success);
                Debug.Log("info : " + r.information);
                Debug.Log("answer : " + r.answer);
            }
            catch
            {
                Debug.Log(www.text);
            }
        }
    }
    /// <summary>
    /// A read that needs only the identity pair, like the progression and survey reads.
    /// </summary>
    IEnumerator getPseudoCoroutine()
    {
        WWWForm form = new WWWForm();
        form.AddField("username", "thastGuys");
        form.AddField("usid", "USID_PLACEHOLDER");

        yield return null;
        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.getPseudo, true), form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
        }
        else
        {
            try
            {
                Response r = JsonUtility.FromJson<Response>(www.text);
                Debug.Log("success : " + r.success);
                Debug.Log("info : " + r.information);
                Debug.Log("answer : " + r.answer);
            }
            catch
            {
                Debug.Log(www.text);
            }
        }
    }
    IEnumerator setPseudoCoroutine()
    {
        // Follows the same pattern as setUsername: the current credentials plus the new value in
        // one request.
        WWWForm form = new WWWForm();
        form.AddField("username", "thastGuys");
        form.AddField("usid", "USID_PLACEHOLDER");
        form.AddField("pass", "PASSWORD_HASH_PLACEHOLDER");
        form.AddField("new_pseudo", "Yggddrasil2");

        yield return null;
        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.setPseudo, true), form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
        }
        else
        {
            try
            {
                Response r = JsonUtility.FromJson<Response>(www.text);
                Debug.Log("success : " + r.success);
                Debug.Log("info : " + r.information);
                Debug.Log("answer : " + r.answer);
            }
            catch
            {
                Debug.Log(www.text);
            }
        }
    }
    IEnumerator getValuesCoroutine()
    {
        // Apart from username and usid, every field carries "?". The fourteen field names are the
        // same ones setValues writes.
        WWWForm form = new WWWForm();
        form.AddField("username", "thastGuys");
        form.AddField("usid", "USID_PLACEHOLDER");
        form.AddField("pseudo", "?");
        form.AddField("fbid", "?");
        form.AddField("mail", "?");
        form.AddField("birthdate", "?");
        form.AddField("gender", "?");
        form.AddField("creation_time", "?");
        form.AddField("game_type", "?");
        form.AddField("game_mode", "?");
        form.AddField("survey_one", "?");
        form.AddField("survey_two", "?");
        form.AddField("progression", "?");
        form.AddField("last_saved_time", "?");
        form.AddField("friendly_code", "?");
        form.AddField("push_id", "?");

        yield return null;
        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.getValues, true), form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
        }
        else
        {
            try
            {
                Response r = JsonUtility.FromJson<Response>(www.text);
                Debug.Log("success : " + r.success);
                Debug.Log("info : " + r.information);
                Debug.Log("answer : " + r.answer);
            }
            catch
            {
                Debug.Log(www.text);
            }
        }
    }
    IEnumerator setValuesCoroutine()
    {
        // There is no frame wait in this coroutine, so the POST is created in the same frame
        // setValues starts it.
        WWWForm form = new WWWForm();
        
        form.AddField("username", "thastGuys");
        form.AddField("usid", "USID_PLACEHOLDER");
        form.AddField("pseudo", "Yggddrasil2");
        form.AddField("fbid", "654645143");
        form.AddField("mail", "tester@mail.example");
        form.AddField("birthdate", "10254010");
        form.AddField("gender", "someValue");
        form.AddField("creation_time", "10254010");
        form.AddField("game_type", "1");
        form.AddField("game_mode", "2");
        // These are plain text rather than quoted JSON. The form passes them through unchanged and
        // checks no format.
        form.AddField("survey_one", "{trodsko : Lyon2}");
        form.AddField("survey_two", "1");
        form.AddField("progression", "{prgression : 85%}");
        form.AddField("last_saved_time", "10211010");
        form.AddField("friendly_code", "JAZE43");
        form.AddField("push_id", "dfgsfsdfsdf564g");

        // Every one of the fourteen fields is sent as a string, including the numeric ones,
        // because the string overload of AddField is used throughout.
        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.setValues, true), form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error: " + www.error);
        }
        else
        {
            // The guarded parse here logs the raw reply if the server answers with anything other
            // than JSON.
            try
            {
                Response r = JsonUtility.FromJson<Response>(www.text);
                Debug.Log("success : " + r.success);
                Debug.Log("info : " + r.information);
                Debug.Log("answer : " + r.answer);
            }
            catch
            {
                Debug.Log(www.text);
            }
        }
    }

    // DEMO SCENE
    IEnumerator CreateDemoUserCoroutine()
    {
        WWWForm form = new WWWForm();
        form.AddField("uuid", "55");
        form.AddField("device", SystemInfo.deviceModel);
        form.AddField("fb", "DCCMFCP");
        form.AddField("fbdata", "someIntrestingData");
        form.AddField("created", "23012303");
        form.AddField("connected", "23012303");

        yield return null;
        WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPIUser.createDemoUser, true), form);
        yield return www;
        Debug.Log(www.text);
    }
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }
}
