/*
 * Serializable notification record: type, title and message keys, and a display condition value.
 */
using System;

[Serializable]
public class LocalNotificationEventData {
	public LocalNotificationEventType type;
	public string titleKey;
	public string messageKey;
	public double displayConditions;	
}
