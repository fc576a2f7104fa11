/*
 * Holds the values collected for a registration and turns the entered date string into an integer
 * timestamp.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using System.Globalization;


using Facebook.Unity;
using Newtonsoft.Json;


namespace Drarelin {
public class RegisterValues
{
	public string username;
	public string password;
	public string pseudo;
	public string mail;
	public string date;
	public int gameType;
	public int gameMode;
	public object surveyOne;
	public int smokerProfile;

	public RegisterValues()
	{
	}

	public int timestamp
	{
		get
		{
			// A null or empty date falls back to the current UTC time.
			DateTime registerDate = DateTime.UtcNow;
			if (!string.IsNullOrEmpty(date))
			{
				// The date must match "dd/MM/yyyy" exactly, so "05/03/2020" parses as 5 March. Any
				// other shape makes ParseExact throw a FormatException.
				registerDate = DateTime.ParseExact(date, "dd/MM/yyyy", CultureInfo.InvariantCulture);
			}
			return (int)DateUtils.ToTimeStamp(registerDate);
		}
	}

	public override string ToString()
	{
		return "[Register Values] " + username + " " + pseudo + " " + mail + " " + date;
	}
}
}
