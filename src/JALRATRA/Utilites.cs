/*
 * Static helpers that clone a prefab under an optional parent at a local position, and that load
 * every AudioClip in a Resources folder into an array.
 */
using UnityEngine;

namespace JALRATRA
{
    public class Utilites 
    {
        public static GameObject CreateObject(GameObject obj, Vector3 pos)
        {
            return CreateObject(obj, null, pos);
        }

        public static GameObject CreateObject(GameObject obj, GameObject parent, Vector3 pos)
        {
            GameObject go = GameObject.Instantiate(obj) as GameObject;
            if (parent != null)
            {
                go.transform.parent = parent.transform;
            }
            // Without a parent the clone sits at the scene root, where local position equals world
            // position.
            go.transform.localPosition = pos;

            return go;
        }

        public static void GetAllSoundsInFolder(string folderName, out AudioClip[] list)
        {
            // LoadAll returns a plain Object array, so each item is cast into an output array with
            // one slot per loaded asset.
            Object[] soundList = Resources.LoadAll(folderName, typeof(AudioClip));
            list = new AudioClip[soundList.Length];

            for (int i = 0; i < soundList.Length; i++)
            {
                try
                {
                    list[i] = (AudioClip)soundList[i];
                }
                catch (System.Exception e)
                {
                    // A failed cast is only logged, and that slot is left null.
                    Debug.Log(e.Message);
                }
            }
        }
    }
}
