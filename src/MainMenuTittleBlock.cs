/*
 * Sets the main-menu title block's look from save progress. It reads the highest maxBiomeIndex
 * across all mini save slots, then puts that entry's block material on blockRenderer, and its
 * grass material on grassRenderer when the entry spawns grass. A slot whose file fails to load is
 * repaired or moved aside on disk before the next slot is read.
 */
using UnityEngine;

public class MainMenuTittleBlock : MonoBehaviour
{
    public Renderer blockRenderer;
    public Renderer grassRenderer;
    public Block[] mainblocksList;
    void Start()
    {
        UpdateTittleBlock();
    }

    public void UpdateTittleBlock()
    {
        // Starts at 0, so with no readable saves the first entry of mainblocksList is shown.
        int indexToSend = 0;

        for (int i = 0; i < MainMenuManager.instance.miniSaveSlots.Length; i++)
        {
            try
            {
                // Slot i maps to SaveFile(i+1).es3, so slot 0 reads SaveFile1.es3; a missing key
                // loads as 0.
                var es3File = new ES3File("SaveFile" + (i + 1).ToString() + ".es3");
                int index = es3File.Load<int>("IslandsManager.instance.maxBiomeIndex", 0);

                if (index >= indexToSend)
                {
                    indexToSend = index;
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
                string folderPath = Application.persistentDataPath;
                string pattern = "SaveFile" + (i + 1).ToString() + "*.es3";

                if (System.IO.Directory.Exists(folderPath))
                {
                    string[] filesFound = System.IO.Directory.GetFiles(folderPath, pattern);
                    // Sorting and then reversing gives descending name order, so index 0 is the
                    // name that sorts last and index 1 is the one just before it.
                    System.Array.Sort(filesFound);
                    System.Array.Reverse(filesFound);

                    // With two or more matches, the last-sorting file is deleted and the next one
                    // is copied over the slot's file, overwriting it.
                    if (filesFound.Length >= 2)
                    {
                        System.IO.File.Delete(filesFound[0]);
                        string dstPath = System.IO.Path.Combine(Application.persistentDataPath, "SaveFile" + (i + 1).ToString() + ".es3");
                        System.IO.File.Copy(filesFound[1], dstPath, true);
                    }
                    else
                    {
                        // Otherwise the slot file is copied to a " CORRUPTED FILE" name and then
                        // removed.
                        string srcPath = System.IO.Path.Combine(Application.persistentDataPath, "SaveFile" + (i + 1).ToString() + ".es3");
                        string dstPath = System.IO.Path.Combine(Application.persistentDataPath, "SaveFile" + (i + 1).ToString() + " CORRUPTED FILE.es3");

                        System.IO.File.Copy(srcPath, dstPath, true);
                        System.IO.File.Delete(srcPath);
                    }
                }
                else
                {
                    Debug.LogError("La carpeta no existe: " + folderPath);
                }
            }
        }

        // Saved indexes past the list fall back to the last entry: with 5 entries, a saved index
        // of 7 gives entry 4.
        if (indexToSend >= mainblocksList.Length) { indexToSend = mainblocksList.Length - 1; }

        if (mainblocksList[indexToSend].spawnGrass == true)
        {
            grassRenderer.gameObject.SetActive(true);
            // Renderer.materials returns a copy of the array, so slot 0 is changed in the copy and
            // the array is assigned back; other material slots keep their values.
            Material[] grassMaterials = grassRenderer.materials;
            grassMaterials[0] = mainblocksList[indexToSend].grassPrefab.GetComponent<Renderer>().sharedMaterial;
            grassRenderer.materials = grassMaterials;
        }
        else
        {
            grassRenderer.gameObject.SetActive(false);
        }

        Material[] materials = blockRenderer.materials;
        materials[0] = mainblocksList[indexToSend].GetComponent<MeshRenderer>().sharedMaterial;
        blockRenderer.materials = materials;
    }
}
