/*
 * Version data read from JSON: a bundle version, whether an update is needed, and lists of id and
 * value texts for the message and the buttons. VersionInfoGameTypes holds one entry per game type;
 * getVersionInfo returns the matching one, or null for any other type.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Drarelin
{
	[Serializable]
	public class VersionInfo
	{
		public string bundleVersion;
		public bool updateNeeded;
		public List<VersionInfoTexts> message;
		public List<VersionInfoTexts> downloadButtonLabel;
		public List<VersionInfoTexts> downloadButtonLink;
		public List<VersionInfoTexts> closeButtonLabel; 
		
	}
	[Serializable]
	public class VersionInfoGameTypes 
	{
		public VersionInfo DRARELIN;
		public VersionInfo DRARELIN_PARK; 
		public VersionInfo DRARELIN_B2B; 
		
		public VersionInfo getVersionInfo(GameType type){
			switch (type) {
				
			case GameType.DRARELIN: 
				return DRARELIN;
			case GameType.DRARELIN_PARK: 
				return DRARELIN_PARK;
			case GameType.DRARELIN_B2B: 
				return DRARELIN_B2B;
				
			}
			
			return null ;
		}
	}
	
	[Serializable]
	public class VersionInfoTexts
	{
		public string id;
		public string value;
		
	}
}
