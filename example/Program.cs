// The example program does the engine's part: it builds a scene's objects in code, activates them and runs
// frames with the input read from a script, one command a line (see README.md).
using System;
using System.IO;
using UnityEngine;

public static class Program {

	public static int Main(string[] args){
		if(args.Length < 1){
			Console.Error.WriteLine("usage: dotnet run --project example -- game|mesh|effects [SCRIPT]");
			return 2;
		}
		UnityEngine.Random.InitState(1);
		Build(args[0]).SetActive(true);
		TextReader script = args.Length > 1 ? File.OpenText(args[1]) : Console.In;
		string line;
		while(Host.Running && (line = script.ReadLine()) != null){
			Commands.Run(line);
		}
		// As Unity does when the application quits.
		PlayerPrefs.Save();
		return 0;
	}

	/// The scene's root, built inactive so that its scripts wake once every field is set.
	public static GameObject Build(string scene){
		switch(scene){
			case "game": return GameScene.Build();
			case "mesh": return MeshScene.Build();
			case "effects": return EffectsScene.Build();
			default: throw new ArgumentException("unknown scene " + scene);
		}
	}
}
