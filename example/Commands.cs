// The input script's commands (see README.md): frames, touches, taps, keys, button clicks, the shop's focus,
// messages, notifications, dialog answers, and the dump of the scene and of the saved data.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Commands {

	public static void Run(string line){
		string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0 || words[0].StartsWith("#")) return;
		switch(words[0]){
			case "frames": Frames(int.Parse(words[1])); break;
			case "touch": Input.touchCount = int.Parse(words[1]); break;
			case "tap":
				Input.Tap(Number(words[1]), Number(words[2]));
				Frames(1);
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				Frames(2);
				break;
			case "click":
				UIButton button = Find(words[1]).GetComponent<UIButton>();
				if(!button.Press()) Console.WriteLine("click " + words[1] + ": the button is off");
				break;
			case "focus": GameDataSingleton.GetInstance.FocusedCharacter = int.Parse(words[1]); break;
			case "send":
				if(words.Length > 3) Find(words[1]).SendMessage(words[2], Number(words[3]));
				else Find(words[1]).SendMessage(words[2]);
				break;
			case "post":
				NotificationCenter.defaultCenter.postNotification(new Notification((NotificationTypes)Enum.Parse(typeof(NotificationTypes), words[1])));
				break;
			case "answer": AlleTro.Dialog.Answer(words[1] == "yes"); break;
			case "dump": Console.Write(Dump()); break;
			case "prefs": Console.Write(Prefs()); break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	}

	static void Frames(int count){
		for(int i = 0; i < count && Host.Running; i++){
			Host.Frame();
		}
	}

	static float Number(string word){
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// The scene object of that name, an active one first.
	public static GameObject Find(string name){
		GameObject found = null;
		foreach(GameObject go in Host.SceneObjects()){
			if(go.name == name && (found == null || go.activeInHierarchy && !found.activeInHierarchy)) found = go;
		}
		if(found == null) throw new ArgumentException("no object named " + name);
		return found;
	}

	/// Every scene object, indented under its parent: active, position, scale, mesh, label, material, audio.
	public static string Dump(){
		StringBuilder text = new StringBuilder("frame " + Time.frameCount + ", time " + Time.time.ToString("F2") + "\n");
		foreach(GameObject go in Host.SceneObjects()){
			int depth = 0;
			for(Transform t = go.transform.parent; t != null; t = t.parent) depth++;
			text.Append(new string(' ', 2 * depth) + go.name + (go.activeSelf ? "" : " [inactive]"));
			text.Append(" pos" + go.transform.position + " scale" + go.transform.localScale);
			MeshFilter filter = go.GetComponent<MeshFilter>();
			if(filter != null && filter.sharedMesh != null){
				Mesh mesh = filter.sharedMesh;
				text.Append(" mesh{vertices " + mesh.vertexCount + ", indices " + IndexCount(mesh) + ", bounds " + Bounds(mesh.vertices) + "}");
			}
			UILabel label = go.GetComponent<UILabel>();
			if(label != null) text.Append(" label\"" + label.text + "\"" + (label.enabled ? "" : " [off]"));
			Renderer renderer = go.GetComponent<Renderer>();
			if(renderer != null) text.Append(" material{" + renderer.sharedMaterial + "}" + (renderer.enabled ? "" : " [off]"));
			AudioSource source = go.GetComponent<AudioSource>();
			if(source != null && source.clip != null) text.Append(" audio{" + source.clip.name + " volume " + source.volume.ToString("F2") + (source.isPlaying ? " playing" : "") + "}");
			text.Append("\n");
		}
		return text.ToString();
	}

	static string Bounds(Vector3[] vertices){
		if(vertices.Length == 0) return "none";
		Vector3 min = vertices[0], max = vertices[0];
		foreach(Vector3 v in vertices){
			min = Vector3.Min(min, v);
			max = Vector3.Max(max, v);
		}
		return min + " to " + max;
	}

	static int IndexCount(Mesh mesh){
		int count = 0;
		for(int i = 0; i < mesh.subMeshCount; i++) count += mesh.GetIndices(i).Length;
		return count;
	}

	/// The game's saved data, property by property.
	public static string Prefs(){
		StringBuilder text = new StringBuilder();
		foreach(PropertyInfo p in typeof(GameDataSingleton).GetProperties(BindingFlags.Instance | BindingFlags.Public)){
			text.Append(p.Name + " = " + p.GetValue(GameDataSingleton.GetInstance) + "\n");
		}
		return text.ToString();
	}
}
