/*
 * Stores a list of animation curves as XML in a file named after the loaded level inside
 * persistentDataPath. Save overwrites that file and then sets the PlayerPrefs key
 * "<level>_generated" to 1. Load returns a new instance read from the file and leaves this one
 * unchanged.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;


public class terrainCurves {
	[XmlArrayAttribute("Curves")]
	[XmlArrayItemAttribute("curve")]
	public List<AnimationCurve> animCurvesDepth = new List<AnimationCurve>();
	public void Save() {
		string Filename = Path.Combine(Application.persistentDataPath, Application.loadedLevelName);
        XmlSerializer serializer = new XmlSerializer(typeof(terrainCurves));
        using(FileStream stream = new FileStream(Filename, FileMode.Create))
        {
            serializer.Serialize(stream, this);
            stream.Close();
            // Set only after serialization succeeds, since an exception skips this line.
            PlayerPrefs.SetInt(Application.loadedLevelName+"_generated", 1);
        }
    }
    public terrainCurves Load() {
    	string Filename = Path.Combine(Application.persistentDataPath, Application.loadedLevelName);
        XmlSerializer serializer = new XmlSerializer(typeof(terrainCurves));
        // FileMode.Open throws when no file exists for this level.
        using(FileStream stream = new FileStream(Filename, FileMode.Open))
        {
            terrainCurves c = serializer.Deserialize(stream) as terrainCurves;
            stream.Close();
            return c;
        }
    }
}
