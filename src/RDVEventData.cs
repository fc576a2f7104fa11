/*
 * GameDataEvent for RDV events, adding duration, multiplier (default 1) and ratio (default 0.5).
 */
using Newtonsoft.Json;

public class RDVEventData : Drarelin.GameDataEvent {
	
	public double rdvDuration; 
	public double rdvMultiplier = 1.0f; 
	public double rdvRatio = 0.5f; 
}
