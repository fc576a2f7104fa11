/*
 * Builds the request URLs for the server API. Each API enum has an overload that maps its values
 * to a fixed path and puts a domain in front. The one-argument overloads use the shared
 * defaultDomain and, unless noCache is false, add a random query string; they then delegate to the
 * two-argument overloads that do the mapping. defaultDomain starts empty, so it must be set before
 * these calls or the result is only a relative path.
 */
using UnityEngine;
using System.Text;

public static class DataBaseWeblink 
{
    /// <summary>
    /// Base address shared by all the short overloads. Paths are appended with no separator, so it
    /// needs its trailing slash: "base/" + "player/login" gives "base/player/login".
    /// </summary>
    public static string defaultDomain = string.Empty;

    /// <summary>
    /// Returns a query string such as "?nocache=0.42_0.87", built from two Random.value draws in
    /// [0, 1], so that repeated requests get distinct URLs. It starts with '?', so it can only
    /// follow a path that has no query yet.
    /// </summary>
    static string Cache()
    {
        return "?nocache=" + Random.value + "_" + Random.value;
    }
    #region Api data
    /// <summary>
    /// Uses defaultDomain. With noCache true (the default) the random query goes after the path, so
    /// a getData URL ends like "data/getData/{0}?nocache=..." with the placeholder still before the
    /// query.
    /// </summary>
    public static string returnValue(WWWAPIData adress, bool noCache = true)
    {

        if (noCache)
        {
            return returnValue(defaultDomain, adress) + Cache();
        }
        else
        {
            return returnValue(defaultDomain, adress);
        }
    }
    #endregion
    #region Api Lang
    /// <summary>
    /// Same pattern as the data overload, for the localization endpoint.
    /// </summary>
    public static string returnValue(WWWAPILang adress, bool noCache = true)
    {


        if (noCache)
        {
            return returnValue(defaultDomain, adress) + Cache();
        }
        else
        {
            return returnValue(defaultDomain, adress);
        }
    }
    #endregion
    #region Api Usuer
    /// <summary>
    /// Builds user and player URLs from defaultDomain. Pass noCache false for a stable URL, since
    /// the same enum value then always yields the same string.
    /// </summary>
    public static string returnValue(WWWAPIUser adress, bool noCache = true)
    {

        if (noCache)
        {
            return returnValue(defaultDomain, adress) + Cache();
        }
        else
        {
            return returnValue(defaultDomain, adress);
        }
    }
    #endregion
    #region Api Friends
    /// <summary>
    /// Friend endpoints follow the same rule: the random suffix goes after the mapped path.
    /// </summary>
    public static string returnValue(WWWAPIFriends adress, bool noCache = true)
    {

        if (noCache)
        {
            return returnValue(defaultDomain, adress) + Cache();
        }
        else
        {
            return returnValue(defaultDomain, adress);
        }
    }
    #endregion

    #region Api ImpactMeasure
    public static string returnValue(WWWAPIImpactMeasure adress, bool noCache = true)
    {

        if (noCache)
        {
            return returnValue(defaultDomain, adress) + Cache();
        }
        else
        {
            return returnValue(defaultDomain, adress);
        }
    }
    #endregion

    /// <summary>
    /// Appends the path for apiCall to domain. Both paths end in a {0} placeholder that the caller
    /// must fill, for example with string.Format. A value with no case leaves only the domain.
    /// </summary>
    public static string returnValue(string domain, WWWAPIData apiCall)
    {
        StringBuilder builder = new StringBuilder();

        builder.Append(domain);

        switch (apiCall)
        {
            case WWWAPIData.getData:
                builder.Append("data/getData/{0}");
                break;
            case  WWWAPIData.getLastChangedTimestamp:
                builder.Append("data/getDataTimestamp/{0}");
                break;  
        }

       
        builder.Append(string.Empty);
        return builder.ToString();
    }

    /// <summary>
    /// Only getLocalizationData has a path; any other value returns the domain unchanged.
    /// </summary>
    public static string returnValue(string domain, WWWAPILang apiCall)
    {

        StringBuilder builder = new StringBuilder();

        builder.Append(domain);

        switch (apiCall)
        {
            case WWWAPILang.getLocalizationData:
                builder.Append("localization/getLocalizationData");
                break;
        }

      
        builder.Append(string.Empty);
        return builder.ToString();
    }


    /// <summary>
    /// Maps addAnswer to its path; other values return only the domain.
    /// </summary>
    public static string returnValue(string domain, WWWAPIImpactMeasure apiCall)
    {

        StringBuilder builder = new StringBuilder();

        builder.Append(domain);

        switch (apiCall) {
            case WWWAPIImpactMeasure.addAnswer:
                builder.Append("impactmeasurement/addAnswer");
            break;
        }
        builder.Append(string.Empty);
        return builder.ToString();
    }

    /// <summary>
    /// Most friend paths follow the enum name, but addFriend and removeFriend map to the shorter
    /// "friend/add" and "friend/remove".
    /// </summary>
    public static string returnValue(string domain, WWWAPIFriends apiCall)
    {
        StringBuilder builder = new StringBuilder();

        builder.Append(domain);

        switch (apiCall)
        {

            case WWWAPIFriends.addFriend:
                builder.Append("friend/add");
            break;

            case WWWAPIFriends.cancelInvitation:
                builder.Append("friend/cancelInvitation");
            break;

            case WWWAPIFriends.confirmFriend:
                builder.Append("friend/confirmFriend");
            break;

            case WWWAPIFriends.getFriends:
                builder.Append("friend/getFriends");
            break;

            case WWWAPIFriends.helpCall:
                builder.Append("friend/helpCall");
            break;

            case WWWAPIFriends.removeFriend:
                builder.Append("friend/remove");
            break;

            case WWWAPIFriends.sendMessage:
                builder.Append("friend/sendMessage");
            break;
        }

        builder.Append(string.Empty);
        return builder.ToString();
    }

    /// <summary>
    /// Maps each user value to its path. Names and paths do not always match, so check here before
    /// changing one: createPlayer and createUser go to different prefixes, accesiblePlayerValues
    /// goes to player/test_inscription_value and setProfile goes to player/set_profil_from_app.
    /// </summary>
    public static string returnValue(string domain, WWWAPIUser apiCall)
    {
        StringBuilder builder = new StringBuilder();

        builder.Append(domain);

        switch (apiCall)
        {
            case WWWAPIUser.autologin:
                builder.Append("player/autologin");
                break;
				 
			case WWWAPIUser.autologinB2B:
            builder.Append("player/autologinB2B");
            break;
				 
            case WWWAPIUser.createPlayer:
                builder.Append("player/create_account");
                break;
                
            case WWWAPIUser.accesiblePlayerValues:
                builder.Append("player/test_inscription_value");
                break;
            case WWWAPIUser.login:
                builder.Append("player/login");
                break;
			
			 case WWWAPIUser.loginB2B:
                builder.Append("player/loginB2B");
                break;
			
            case WWWAPIUser.fbLogin:
                builder.Append("player/facebook_login");
                break;

            case WWWAPIUser.forgottenPassword:
                builder.Append("player/forgotten_password");
                break;

            case WWWAPIUser.resetPassword:
                builder.Append("player/reset_password");
                break;

            // createEvent is the only user value under the event/ prefix.
            case WWWAPIUser.createEvent:
                builder.Append("event/create_event");
                break;

            case WWWAPIUser.getTime:
                builder.Append("player/get_time");
                break;

            case WWWAPIUser.getProgression:
                builder.Append("player/get_progression");
                break;

            case WWWAPIUser.setProgression:
                builder.Append("player/set_progression");
                break;

            case WWWAPIUser.getSurveys:
                builder.Append("player/get_surveys");
                break;

            case WWWAPIUser.setSurveys: 
                builder.Append("player/set_surveys");
                break;

            case WWWAPIUser.setUsername: 
                builder.Append("player/set_username");
                break;

            case WWWAPIUser.setPassword:
                builder.Append("player/set_password");
                break;
            case WWWAPIUser.getPseudo:
                builder.Append("player/get_pseudo");
                break;

            case WWWAPIUser.setPseudo:
                builder.Append("player/set_pseudo");
                break;

            case WWWAPIUser.getValues:
                builder.Append("player/get_values");
                break;

            case WWWAPIUser.setValues: 
                builder.Append("player/set_values");
                break;

            case WWWAPIUser.setProfile:
                builder.Append("player/set_profil_from_app");
                break;

            // Uses the user/ prefix, unlike the player/ paths above; createDemoUser below uses it
            // too.
            case WWWAPIUser.createUser:
                builder.Append("user/create_account");
                break;

            case WWWAPIUser.createDemoUser:
                builder.Append("user/create_demo_account");
                break;
                
            case WWWAPIUser.deleteAccount:
				builder.Append("player/deleteAccount");
			break;
			
			case WWWAPIUser.registerPushToken:
                builder.Append("player/registerPushToken");
            break;

            	
			case WWWAPIUser.logout:
				builder.Append("player/logout");
			break;
			
		
        }
        builder.Append(string.Empty);
        return builder.ToString();
    }
}
