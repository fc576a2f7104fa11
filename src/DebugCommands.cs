using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's debug console: named commands that a typed line runs, the first word naming the
/// command and the rest its arguments.
/// </summary>
public class DebugCommands
{
	class Command
	{
		public Action<string[]> action;
		public string description;
	}

	static DebugCommands instance;
	public static DebugCommands Instance
	{
		get
		{
			if (instance == null) instance = new DebugCommands();
			return instance;
		}
	}

	Dictionary<string, Command> commands = new Dictionary<string, Command>();

	/// <summary>
	/// A command added again under the same name replaces the first one.
	/// </summary>
	public void AddCommand(string name, Action<string[]> action, string description)
	{
		commands[name] = new Command { action = action, description = description };
	}

	/// <summary>
	/// Runs a console line; false when no command has that name.
	/// </summary>
	public bool Execute(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		Command command;
		if (words.Length == 0 || !commands.TryGetValue(words[0], out command))
		{
			Debug.LogWarning("[DebugCommands] unknown command: " + line);
			return false;
		}
		string[] args = new string[words.Length - 1];
		Array.Copy(words, 1, args, 0, args.Length);
		command.action(args);
		return true;
	}
}
