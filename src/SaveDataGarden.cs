/*
 * Saves and restores the game state of one numbered slot through Easy Save ES3File objects,
 * reading from and writing to many singleton managers under fixed string keys. After a short delay
 * on start, DelaySetup either loads the slot chosen in LoadDataToGame or builds fresh islands. It
 * then computes offline credits from a stored UTC tick count and stamps the current time for the
 * next session. _SaveData writes the keys and LoadData reads the same strings back, so renaming a
 * key on one side alone drops that value from every save. LoadData spawns and links island
 * generators before restoring per-island data, fills the inventory before unique-item checks, and
 * refreshes achievements last. Other helpers dump localization words to text files and capture a
 * square save-slot icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using EasyBuildSystem.Features.Runtime.Buildings.Manager;
using UnityEngine;
using UnityEngine.SceneManagement;
using PolyLabs;
using I2.Loc;
using MyPooler;
using Debug = UnityEngine.Debug;

/// <summary>
/// Scene component reached through the static instance, which Awake sets; if two of these exist,
/// the one whose Awake runs last is the one other scripts see.
/// </summary>
public class SaveDataGarden : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and read by other scripts, so it points at whichever component woke most
    /// recently.
    /// </summary>
    public static SaveDataGarden instance;

    /// <summary>
    /// Zero-based slot number, while file names use slot plus one: slot 0 maps to "SaveFile1.es3".
    /// DelaySetup overwrites it from LoadDataToGame when loadThings is true.
    /// </summary>
    public int saveSlotIndex;
    /// <summary>
    /// When false, DelaySetup skips reading any save file and calls NewIsle directly.
    /// </summary>
    public bool loadThings = true;
    public Camera myCamera;
    public PauseUI pauseUI;
    /// <summary>
    /// Its child at index 2 is treated as the container of dropped item objects by both _SaveData
    /// and LoadData. Reordering its children changes which objects get saved and where pooled items
    /// are counted.
    /// </summary>
    public Transform objectPoolerTrans;
    public PropConfig[] propsReferenceList;
    public CreatureProperties[] creatureReferenceList;
    /// <summary>
    /// Prefab that LoadData instantiates at letterInSeaSpawnpoint; its letterInfo.itemID is also
    /// the item checked in the inventory and granted by the achievement check.
    /// </summary>
    public LetterInSea letterInSea;
    public Transform letterInSeaSpawnpoint;
    
    [Header("ARTIFACT - BELL")]    
    public DateTime lastExitTime;
    /// <summary>
    /// Set once by CalculateAccumulatedPoints, added to the player's credits in DelaySetup and
    /// shown in chat by AlertPlayerAboutCredits.
    /// </summary>
    public int accumulatedPoints;  // Pontos atribuídos por segundo ausente
    [Header("DEBUG")]
    public bool weReachedTheFinal;
    public bool goodbye;
    public bool chillModeOn;

    [Header("REFERENCES")]
    public List<SaveData_IPG> IPG_List = new List<SaveData_IPG>();
    

    [Header("LOCALIZATION DEBUG")]
    public string excelCategory = "Actions";
    /// <summary>
    /// Collects quoted strings across calls to SacarPalabras. The set drops duplicates, and it is
    /// never cleared, so a later call also writes the words gathered by earlier ones.
    /// </summary>
    private HashSet<string> wordsSet = new HashSet<string>();

    [HideInInspector]
    public ES3File es3File;


    /// <summary>
    /// Set in Awake so scripts whose Start runs before the delayed setup can already find this
    /// instance.
    /// </summary>
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        // Deferring the setup by 0.15 s lets every other object's Awake and Start run first, since
        // LoadData reads and writes many other managers.
        Invoke(nameof(DelaySetup),0.15f);

        // Turns off the global Unity logger, so Debug.Log, Debug.LogError and print calls made
        // after this produce no output.
        UnityEngine.Debug.unityLogger.logEnabled = false;
    }


    /// <summary>
    /// Writes one line per building part name, plus a line for its description when that is
    /// non-empty, to a text file. The path is relative to the working directory, which in the
    /// editor is the project root.
    /// </summary>
    void SacarPalabras_BuildsList()
    {
        List<string> palavrasParaSalvar = new List<string>();

        //CONTAR TODAS AS PALAVRAS DO GARDEN

            for (int i = 0; i < BuildingManager.Instance.BuildingPartReferences.Count; i++)
            {
                string newWord = "";

                // Looks up the part by the identifier of reference i and takes its gardenItemInfo,
                // which holds the name and description.
                GardenItemInfo buildInfo = BuildingManager.Instance.
                                            GetBuildingPartByIdentifier(BuildingManager.Instance.BuildingPartReferences[i].GetGeneralSettings.Identifier).
                                            GetGeneralSettings.gardenItemInfo;

                //SACAR CADA NOME
                newWord = buildInfo.itemName;                
                // Names are added even when empty; only descriptions are filtered, so the line
                // count is parts plus non-empty descriptions.
                palavrasParaSalvar.Add(newWord);

                //SACAR CADA DESCRICAO
                if (buildInfo.buildDesc != "")
                {
                    newWord = "";
                    newWord = buildInfo.buildDesc;
                    palavrasParaSalvar.Add(newWord);
                }
            }

        // Junta todas as linhas em uma única string separada por quebra de linha
        string dataToSave = string.Join("\n", palavrasParaSalvar);
        // Caminho para salvar o arquivo no computador
        string filePath = "Assets/Resources/ListaDePalabras_BuildsList.txt";

        // Salva os dados no arquivo
        if (!File.Exists(filePath))
        {
            // File.WriteAllText creates or overwrites, so both branches write the same content;
            // only a first-time creation is logged.
            File.WriteAllText(filePath, dataToSave);
            Debug.Log("Archivo " + filePath + " creado con éxito.");
        }
        else
        {
            File.WriteAllText(filePath, dataToSave);
        }
    }

    /// <summary>
    /// Same dump as the building version, but over ItemList.instance.itemList, writing each item
    /// name and its non-empty itemDesc to a separate file.
    /// </summary>
    void SacarPalabras_ItemList()
    {
        List<string> palavrasParaSalvar = new List<string>();

        //CONTAR TODAS AS PALAVRAS DO GARDEN

            for (int i = 0; i < ItemList.instance.itemList.Length; i++)
            {
                string newWord = "";

                //SACAR CADA NOME
                newWord = ItemList.instance.itemList[i].itemName;
                // Every item name gets a line, in item list order, whether or not it is empty.
                palavrasParaSalvar.Add(newWord);

                //SACAR CADA DESCRICAO
                if (ItemList.instance.itemList[i].itemDesc != "")
                {
                    newWord = "";
                    newWord = ItemList.instance.itemList[i].itemDesc;
                    palavrasParaSalvar.Add(newWord);
                }
            }

        // Junta todas as linhas em uma única string separada por quebra de linha
        string dataToSave = string.Join("\n", palavrasParaSalvar);
        // Caminho para salvar o arquivo no computador
        string filePath = "Assets/Resources/ListaDePalabras_ItemList.txt";

        // Salva os dados no arquivo
        if (!File.Exists(filePath))
        {
            // Creates or overwrites; the message is only logged the first time the file appears.
            File.WriteAllText(filePath, dataToSave);
            Debug.Log("Archivo " + filePath + " creado con éxito.");
        }
        else
        {
            File.WriteAllText(filePath, dataToSave);
        }
    }
    /// <summary>
    /// Reads the LocalizationText resource and splits it on double quotes, so the odd indexes are
    /// the quoted texts. For example, the line Actions/Jump,"Jump","Saltar" splits into
    /// Actions/Jump, then Jump, then a comma, then Saltar, then an empty tail, and indexes 1 and 3
    /// give Jump and Saltar.
    /// </summary>
    void SacarPalabras(string _excelCategory)
    {
        try
        {
            // Carrega o arquivo completo
            string[] words = Resources.Load<TextAsset>("LocalizationText").text.Split('\"');

            // Faz um loop um passo pra frente para sacar as palabras que estão entre comillas
            for (int i = 1; i < words.Length; i += 2)
            {
                // Trimming makes texts that differ only in surrounding spaces collapse into one
                // set entry.
                string textInQuotes = words[i].Trim();
                
                // Any quoted text containing the category string, case-sensitively, is left out of
                // the output, while the log below still prints it.
                if (!textInQuotes.Contains(_excelCategory))
                {
                    wordsSet.Add(textInQuotes);
                }

                Debug.Log("Palabra entre comillas: " + textInQuotes);
            }

            // Junta todas as linhas em um único stringDados
            string dataToSave = string.Join("\n", wordsSet);
            // Strips slashes so a category such as "Actions/Sub" becomes "ActionsSub" and can
            // serve as part of a file name.
            string excelCategoryWithoutSlash = _excelCategory.Replace("/","");
            // Caminho onde você quer salvar o arquivo
            string filePath = "Assets/Resources/ListaDePalabras_" + excelCategoryWithoutSlash + ".txt"; // Substitua pelo seu caminho de arquivo

            // WriteAllText overwrites an existing file, so both branches end with the same file;
            // only creation is logged.
            if (!File.Exists(filePath))
            {
                File.WriteAllText(filePath, dataToSave);
                Debug.Log("Archivo " + filePath + " creado con éxito.");
            }
            else
            {
                // Salva os dados no arquivo
                File.WriteAllText(filePath, dataToSave);
            }
        }
        catch (Exception e)
        {
            // Catches a missing resource, where Resources.Load returns null and reading .text
            // throws, as well as any file write error, and only logs the message.
            Debug.LogError("Error al leer o escribir el archivo: " + e.Message);
        }
    }



    
    /// <summary>
    /// Opens the slot's main file by name, the same one SaveCurrentTime writes. A missing key
    /// yields 0 ticks, which is the lowest DateTime value.
    /// </summary>
    void LoadLastExitTime()
    {
        int _saveSlotIndex = saveSlotIndex;
        string saveLocation = "SaveFile" + (_saveSlotIndex + 1).ToString() + ".es3";
        ES3File es3File = new ES3File(saveLocation);
        
        // Carrega os ticks do último tempo salvo
        long loadedTicks = es3File.Load<long>("Artifact.bell.ticks",0);
        // Converte os ticks em um DateTime
        lastExitTime = new DateTime(loadedTicks);
    }
    /// <summary>
    /// Stores DateTime.UtcNow ticks in the slot's main file. Sync writes the cached value to
    /// storage; without it, the tick count would not reach disk.
    /// </summary>
    void SaveCurrentTime()
    {
        int _saveSlotIndex = saveSlotIndex;
        string saveLocation = "SaveFile" + (_saveSlotIndex + 1).ToString() + ".es3";
        ES3File es3File = new ES3File(saveLocation);
        
        // Converte o tempo atual em ticks
        long ticksToSave = DateTime.UtcNow.Ticks;
        // Salva os ticks no armazenamento persistente
        es3File.Save<long>("Artifact.bell.ticks", ticksToSave);
        es3File.Sync();
    }
    /// <summary>
    /// Turns time away into credits. With artifact 4 at tier 0 the cap is 28800 seconds, and at
    /// tier 1 it is 57600. Away 10000 s at efficiency 0.5 gives 5000 points; away 100000 s at tier
    /// 1 is capped to 57600, giving 28800 points.
    /// </summary>
    void CalculateAccumulatedPoints()
    {
        // Calcula o tempo decorrido em segundos
        TimeSpan timeSpan = DateTime.UtcNow - lastExitTime;
        int totalSeconds = (int)timeSpan.TotalSeconds;

        // Elapsed time is negative when the system clock now reads earlier than the stored exit
        // time; that case earns nothing.
        if (totalSeconds < 0)
        {
            totalSeconds = 0;
        }

        // Calcula o total de pontos baseado na taxa
        if (totalSeconds > (28800 * (ArtifactsManager.instance.GetArtifactTier(4) + 1))) //8 horas por tier da artifact
        {
            totalSeconds = (28800 * (ArtifactsManager.instance.GetArtifactTier(4) + 1));
        }
        if (totalSeconds < 0)
        {
            totalSeconds = 0;
        }

        // Efficiency acts as credits per second, and the cast truncates toward zero, so 3 seconds
        // at 0.5 gives 1 point, not 1.5.
        accumulatedPoints = (int)((totalSeconds * ArtifactsManager.instance.GetArtifactEfficiency(4)));
    }


    /// <summary>
    /// Loads the chosen slot or builds a new archipelago, then grants offline credits, then stamps
    /// the current time. Stamping last means the next session measures its absence from this start,
    /// not from the previous exit.
    /// </summary>
    void DelaySetup()
    {
        if (loadThings)
        {
            // LoadDataToGame carries the slot chosen in the menu into this scene.
            saveSlotIndex = LoadDataToGame.saveSlotIndex;
            try
            {
                LoadData(saveSlotIndex); //SAVE DATA SO QUE AQUI - Scene_Main
            }
            catch (Exception e)
            {
                // On a load error, writes a report under "Failed Loads", plays a sound, opens the
                // persistent data folder with the operating system's default handler and returns
                // to the main menu. SceneManager.LoadScene completes on the next frame, so the
                // credit steps below still run in this call.
                CreateFailedText(1, e.ToString(), saveSlotIndex);
                AudioManager2.instance.PlaySound("Cancel");
                Process.Start(Application.persistentDataPath);
                SceneManager.LoadScene("Scene_MainMenu");
            }
        }
        else
        {
            // With loading disabled, the slot file is not read and a fresh set of islands is
            // built.
            NewIsle();
        }
        

        LoadLastExitTime();
        CalculateAccumulatedPoints();
        // The final-letter check waits 3 seconds after setup.
        Invoke(nameof(AddLastLetter),3);

        // Credits from offline time are only added when artifact 4 reports an efficiency of zero
        // or more.
        if (ArtifactsManager.instance.GetArtifactEfficiency(4) >= 0)
        {
            PlayerGarden.instance.credits += accumulatedPoints; //ADICIONAR CREDITOS AQUI
            PlayerGarden.instance.UpdateCreditsText();

            if (accumulatedPoints != 0)
            {
                // The chat message is scheduled 5 seconds later and only when some credits were
                // actually earned.
                Invoke(nameof(AlertPlayerAboutCredits),5);
            }
        }
        
        // Every session start resets the offline timer to now, whether or not any credits were
        // earned.
        SaveCurrentTime();                        
    }

    /// <summary>
    /// Writes an error report file whose name holds the slot and a local timestamp: type 0 goes to
    /// "Failed Saves", type 1 to "Failed Loads". Any other type leaves the path empty, so the
    /// directory or file call throws and the catch below only logs it.
    /// </summary>
    public void CreateFailedText(int _errorType, string _error, int _slotIndex)
    {
        //Obtenha a data e a hora atual
        DateTime currentTime = DateTime.Now;

        //Converta a data e a hora atual para uma cadeia de caracteres no formato desejado
        string formattedTime = currentTime.ToString("yyyy_MM_dd HH_mm_ss");


        string _txtName = "";
        string _directory = "";
        
        if (_errorType == 0)
        {
            _txtName = "SAVE FAILED (SaveSlot " + _slotIndex + ") - " + formattedTime + ".txt";
            _directory = Path.Combine(Application.persistentDataPath , "Failed Saves");
        }
        if (_errorType == 1)
        {
            _txtName = "LOAD FAILED (SaveSlot " + _slotIndex + ") - " + formattedTime + ".txt";
            _directory = Path.Combine(Application.persistentDataPath , "Failed Loads");
        }

        
        
        // The report text is the file name on its first line, followed by the full exception text.
        string content = _txtName + "\n " + _error;

        // Combine o nome do arquivo e o diretório para obter o caminho completo
        string filePath = Path.Combine(_directory, _txtName);

        try
        {
            // Creates the folder on first use; WriteAllText alone would fail if the directory were
            // missing.
            if (!Directory.Exists(_directory))
            {
                Directory.CreateDirectory(_directory);
            }
            
            // Escreva o conteúdo no arquivo
            File.WriteAllText(filePath, content);

            // Se tudo ocorrer bem, você pode exibir uma mensagem de sucesso se desejar
            Debug.Log("Archivo creado con éxito en: " + filePath);
        }
        catch (Exception e)
        {
            // Se ocorrer um erro, você pode exibir uma mensagem de erro, se desejar
            Debug.LogError("Error al crear el archivo: " + e.Message);
        }
    }

    /// <summary>
    /// Posts a framed chat message with the localized "Credits gained while offline" term, falling
    /// back to the English text, and the amount from accumulatedPoints. The amount is formatted by
    /// the ParseInt extension with 3 and 10000 and wrapped in yellow rich-text tags.
    /// </summary>
    void AlertPlayerAboutCredits()
    {
        InventoryManager.instance.AddChatlog("----------------------------------", Color.grey);
        string _credits1 = LocalizationManager.GetTranslation_TermIfNull("Actions/Credits gained while offline", "Credits gained while offline");
        string _credits2;
        _credits2 = accumulatedPoints.ParseInt(3, 10000);
        InventoryManager.instance.AddChatlog(_credits1 + ": <color=yellow>" + _credits2 + "</color>", Color.grey);
        AudioManager2.instance.PlaySound("AlertPlayerAboutCreditsOffline");
        InventoryManager.instance.AddChatlog("----------------------------------", Color.grey);        
    }
    /// <summary>
    /// Invoked 3 seconds after setup; when the final flag is set, it asks BottlesManager to queue
    /// letter 6 for the next spawn.
    /// </summary>
    void AddLastLetter()
    {
        if (weReachedTheFinal)
        {
            BottlesManager.instance.AddLetterToSpawnNext(6);
        }
    }

    /// <summary>
    /// Builds a fresh archipelago: marks LoadDataToGame as not loading, spawns every island of the
    /// current archipelago, links neighbours, loads island 0 and hides the rest.
    /// </summary>
    void NewIsle()
    {        
        LoadDataToGame.loadData = false;

        // One SpawnNewIsland call per island entry of the current archipelago, in index order, so
        // IPG_List[i] matches island i.
        for (int i = 0; i < ArchipelagoManager.instance.archipelagosInfoList[ArchipelagoManager.instance.archipelagoIndex].islands.Length; i++) 
        {
            SaveData_IPG saveData_IPG = ArchipelagoManager.instance.SpawnNewIsland(i);
            IPG_List.Add(saveData_IPG);
        }
        
        // Chains the generators in both directions. With three islands: 0.next is 1, 1.previous is
        // 0, 1.next is 2 and 2.previous is 1, while the ends keep their unset links.
        for (int i = 0; i < IPG_List.Count; i++)
        {
            //PRECISA ATUALIZAR OS ISLAND PARENT GENERATORS PRA ELES SABEREM QUEM É O PROXIMO E O ANTERIOR PRO CÓDIGO DO SUMMON FUNCIONAR PADRÃO
            if (i - 1 >= 0)
            {
                IPG_List[i].IsleParentGenerator.IPG_previousBiome = IPG_List[i - 1].IsleParentGenerator;
            }

            if (i + 1 < IPG_List.Count)
            {
                IPG_List[i].IsleParentGenerator.IPG_nextBiome = IPG_List[i + 1].IsleParentGenerator;
            }
        }

        // Requires at least one island; an empty archipelago entry makes this index throw.
        IPG_List[0].LoadData(true, true);

        // The rest start hidden, as a bought next biome does; SetCurrentIsland shows the one entered.
        for (int i = 1; i < IPG_List.Count; i++)
        {
            IPG_List[i].IsleParentGenerator.ToggleIslandObjects(false);
        }
    }

    /// <summary>
    /// Public entry point for saving. Any exception is turned into a "Failed Saves" report plus a
    /// sound and an opened folder, and the game keeps running. Because _SaveData only calls Sync at
    /// its end, a failure before that point does not write that call's data to disk.
    /// </summary>
    public void SaveData(bool _savingFromAutoSave = false, bool _forceNewFile = false)
    {
        try
        {
            _SaveData(_savingFromAutoSave, _forceNewFile);
        }
        catch (Exception e)
        {
            CreateFailedText(0, e.ToString(), saveSlotIndex);
            AudioManager2.instance.PlaySound("Cancel");
            Process.Start(Application.persistentDataPath);
        }
    }
    /// <summary>
    /// Chooses a file name, writes every manager's state under fixed keys and flushes once at the
    /// end. LoadData reads the same key strings, so both sides must change together.
    /// </summary>
    void _SaveData(bool _savingFromAutoSave, bool _forceNewFile)
    {
        //NOMBRANDO O ARQUIVO
        DateTime time = DateTime.Now;          // Use current time
        string _saveName = "";
        ES3File es3File;
        // A new timestamped file is made when an autosave runs with the new-file option set to 1,
        // or when one is forced. For slot 0 that gives "SaveFile1 - " plus the timestamp plus
        // ".es3"; otherwise the slot's main file is written.
        if ((_savingFromAutoSave && pauseUI.save_autoSaveNewFile == 1) || _forceNewFile)
        {
            string format = time.ToString("yyyy_MM_dd HH_mm_ss");
            _saveName = "SaveFile" + (saveSlotIndex + 1).ToString() + " - " + format + ".es3";
        }
        else
        {
            _saveName = "SaveFile" + (saveSlotIndex + 1).ToString() + ".es3";
        }

        es3File = new ES3File(_saveName);

        //---------------------

        //SALVANDO STATS DO JOGADOR
        es3File.Save("GameVersionType", 2);

        // A readable local date string stored only as a value, so the colons are not an issue
        // here.
        string formattedDate = time.ToString("yyyy-MM-dd HH:mm:ss");
        es3File.Save("GameLastPlayDate", formattedDate);

        //--------------
        es3File.Save("GameStats.instance.timeInIsland", GameStats.instance.timeInIsland);
        es3File.Save("GameStats.instance.statsArray", GameStats.instance.statsArray);
        es3File.Save("GameStats.instance.creaturesKilledInTotal", GameStats.instance.creaturesKilledInTotal);
        es3File.Save("GameStats.instance.achievementsUnlocked", GameStats.instance.achievementsUnlocked);
        es3File.Save("PlayerGarden.instance.credits", PlayerGarden.instance.credits);
        es3File.Save("PlayerGarden.instance.statBonusEnergy", PlayerGarden.instance.statBonusEnergy);
        es3File.Save("PlayerGarden.instance.statBonusMaxEnergy", PlayerGarden.instance.statBonusMaxEnergy);
        es3File.Save("PlayerGarden.instance.statMaxStamina", PlayerGarden.instance.statMaxStamina);
        es3File.Save("PlayerGarden.instance.statCurrStamina", PlayerGarden.instance.statCurrStamina);

        HoldClickModeAtStart.instance.SaveData(es3File);

        //----------STATUS EFFECTS
        int List_Lenght = StatusManager.instance.currStatusTimerList.Count;
        int[] itemsIndexArray = new int[List_Lenght];
        float[] itemsDurationArray = new float[List_Lenght];

        for (int i = 0; i < StatusManager.instance.currStatusTimerList.Count; i++)
        {
            itemsIndexArray[i] = StatusManager.instance.currStatusTimerList[i].itemInfo.itemID;
            itemsDurationArray[i] = StatusManager.instance.currStatusTimerList[i].timeToDestroy;
        }
        es3File.Save("StatusManager.instance.statusEffectsIndexList", itemsIndexArray);
        es3File.Save("StatusManager.instance.statusEffectsDurationList", itemsDurationArray);

        //--------------
        es3File.Save("InventoryManager.instance.itemsInInv", InventoryManager.instance.itemsInInv);
        es3File.Save("InventoryManager.instance.itemesPickedInTotal", InventoryManager.instance.itemesPickedInTotal);
        es3File.Save("UpgradesData.instance.skillsUnlocked", UpgradesData.instance.skillsUnlocked);
        es3File.Save("UpgradesData.instance.skillsTiers", UpgradesData.instance.skillsTiers);
        es3File.Save("UpgradesData.instance.blockedSkillsList", UpgradesData.instance.blockedSkillsList);

        //--------------
        es3File.Save("DayNightCycle.instance.time", DayNightCycle.instance.time);
        es3File.Save("DayNightCycle.instance.days", DayNightCycle.instance.days);
        es3File.Save("DayNightCycle.instance.currWeather", DayNightCycle.instance.currWeather);
        es3File.Save("DayNightCycle.instance.dynamic", DayNightCycle.instance.dynamic);

        es3File.Save("CraftManager.instance.craftedTimesList", CraftManager.instance.craftedTimesList);
        es3File.Save("CraftManager.instance.totalCraftedItems", CraftManager.instance.totalCraftedItems);

        //BOTTLES & LETTERS
        int[] array = BottlesManager.instance.notesAlreadyInInv.ToArray();
        es3File.Save("BottlesManager.instance.notesAlreadyInInv", array);
        int[] array2 = BottlesManager.instance.lettersToSpawnNext.ToArray();
        es3File.Save("BottlesManager.instance.lettersToSpawnNext", array2);
        es3File.Save("weReachedTheFinal", weReachedTheFinal);
        es3File.Save("goodbye", goodbye);

        //ARTIFACT
        int[] artifactsId = new int[ArtifactsManager.instance.artifactsInUseList.Length];
        for (int i = 0; i < ArtifactsManager.instance.artifactsInUseList.Length; i++)
        {
            if (ArtifactsManager.instance.artifactsInUseList[i] != null)
                artifactsId[i] = ArtifactsManager.instance.artifactsInUseList[i].itemID;
            else
                artifactsId[i] = -1;
        }
        es3File.Save("ArtifactsManager.instance.artifactsInUseList", artifactsId);

        //--------------
        List<int> itemsIdList = new List<int>();
        // Extra hand items are stored only by item ID and resolved back through ItemList on load.
        for (int i = 0; i < ToolsManager.instance.extraItemsInHand.Count; i++)
        {
            itemsIdList.Add(ToolsManager.instance.extraItemsInHand[i].itemID);
        }
        int[] extraItemsIdArray = itemsIdList.ToArray();
        es3File.Save("ToolsManager.instance.extraItemsInHand", extraItemsIdArray);

        es3File.Save("PlayerGarden.instance.transform.position", PlayerGarden.instance.transform.position);
        es3File.Save("CameraController.currentAngleY", PlayerGarden.instance.controller.cameraController.currentAngleY);
        es3File.Save("CameraController.currentAngleX", PlayerGarden.instance.controller.cameraController.currentAngleX);
        es3File.Save("ResearchManager.instance.RecipesUnlocked", ResearchManager.instance.recipesUnlocked);
        es3File.Save("IslandsManager.currIsleIndex", IslandsManager.instance.currIsleIndex);
        es3File.Save("IslandsManager.passiveIslands", IslandsManager.instance.PassiveIslands);
        es3File.Save("IslandsManager.instance.maxBiomeIndex", IslandsManager.instance.maxBiomeIndex);
        es3File.Save("ArchipelagoManager.instance.archipelagoIndex", ArchipelagoManager.instance.archipelagoIndex);
        es3File.Save("MineManager.checkpointsArray", MineManager.instance.checkpointsArray);
        es3File.Save("MineManager.chestsRewardsPicked", MineManager.instance.chestsRewardsPicked);

        // Saves every child of the floor container, active or not, so the three arrays keep the
        // child count as their length. Inactive children get quantity 0 and keep the default ID
        // and position, and LoadData only spawns entries with a quantity of 1 or more.
        Transform itemsOnFloor = objectPoolerTrans.GetChild(2);
        int[] itemsId = new int[itemsOnFloor.childCount];
        int[] itemsQuantity = new int[itemsOnFloor.childCount];
        Vector3[] itemsPos = new Vector3[itemsOnFloor.childCount];
        for (int i = 0; i < itemsOnFloor.childCount; i++)
        {
            if (itemsOnFloor.GetChild(i).gameObject.activeSelf)
            {
                ItemPrefab item = itemsOnFloor.GetChild(i).GetComponent<ItemPrefab>();
                itemsId[i] = item.itemInfo.itemID;
                itemsQuantity[i] = item.quantity;
                itemsPos[i] = item.transform.position;
            }
            else itemsQuantity[i] = 0;
        }
        es3File.Save("itemsInFloorIds", itemsId);
        es3File.Save("itemsInFloorQuantity", itemsQuantity);
        es3File.Save("itemsInFloorPos", itemsPos);

        //--------------
        //OUTROS MANAGERS
        es3File.Save("DeathManager.instance.numberOfDeaths", DeathManager.instance.numberOfDeaths);
        // Each island generator writes its own keys into this same file.
        for (int i = 0; i < IPG_List.Count; i++)
        {
            IPG_List[i].IsleParentGenerator.saveData_IPG.SaveData(es3File);
        }

        //TASKS
        TasksManager.instance.SaveData(es3File);
        
        //SUMMONS
        SummonsManager.instance.SaveData(es3File);
        
        //CAVES
        
        es3File.Save("CaveManager.instance.inCave",CaveManager.instance.inCave);
        es3File.Save("CaveManager.instance.caveBiomeIndex",CaveManager.instance.caveBiomeIndex);
        es3File.Save("CaveManager.instance.caveDesignIndex",CaveManager.instance.caveDesignIndex);
        es3File.Save("CaveManager.instance.savedPosFromLastEntrance",CaveManager.instance.savedPosFromLastEntrance);
        CaveManager.instance.SaveData(es3File);

        // A single Sync writes all the keys above to storage at once.
        es3File.Sync();
    }
    /// <summary>
    /// Quick save of only the player position, camera angles, current island and passive island
    /// list, written always to the slot's main file and never to a timestamped copy.
    /// </summary>
    public void SaveData_PlayerPosCurrIsland()
    {
        //NOMBRANDO O ARQUIVO
        string _saveName = "";
        ES3File es3File;
        _saveName = "SaveFile" + (saveSlotIndex + 1).ToString() + ".es3";

        es3File = new ES3File(_saveName);

        //---------------------

        es3File.Save("PlayerGarden.instance.transform.position", PlayerGarden.instance.transform.position);
        es3File.Save("CameraController.currentAngleY", PlayerGarden.instance.controller.cameraController.currentAngleY);
        es3File.Save("CameraController.currentAngleX", PlayerGarden.instance.controller.cameraController.currentAngleX);

        es3File.Save("IslandsManager.currIsleIndex", IslandsManager.instance.currIsleIndex);
        es3File.Save("IslandsManager.passiveIslands", IslandsManager.instance.PassiveIslands);

        es3File.Sync();
    }


    
    /// <summary>
    /// Starts CapturePhoto by name, so renaming that coroutine would break this call silently.
    /// </summary>
    public void TakeScreenShot()
    {
        StartCoroutine(nameof(CapturePhoto));
    }
    /// <summary>
    /// Waits for the end of the frame, then renders myCamera into a square of half the screen
    /// height (a 1080-pixel-high screen gives 540 by 540). It reads those pixels, encodes them and
    /// writes the icon for the current slot.
    /// </summary>
    private IEnumerator CapturePhoto()
    {
        yield return new WaitForEndOfFrame();

        // The icon file name depends only on the slot, so every capture replaces that slot's
        // previous icon.
        string name = checkSaveDirectory() + "SaveIcon" + (saveSlotIndex + 1).ToString() +".jpg";
        int resolutionSize = Mathf.RoundToInt(Screen.height * 0.5f);

        RenderTexture rt = new RenderTexture(resolutionSize, resolutionSize, 24);
        myCamera.targetTexture = rt;

        Texture2D screenShot = new Texture2D(resolutionSize, resolutionSize, TextureFormat.RGB24, false);
        myCamera.Render();

        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, resolutionSize, resolutionSize), 0, 0);

        // Puts the camera back on screen output and clears the active render target before the
        // texture is destroyed, so nothing still points at it.
        myCamera.targetTexture = null;
        RenderTexture.active = null;
        DestroyImmediate(rt);

        byte[] bytes = screenShot.EncodeToPNG();
       
        File.WriteAllBytes(name, bytes);
       
        Debug.Log(string.Format("Screenshot saved to: {0}", name));
    }    
    #region Load

    /// <summary>
    /// Restores the game from the slot file in a fixed order: upgrades, islands, stats and player,
    /// day cycle, crafting, bottles, artifacts, hand tools, inventory, unique items, position,
    /// research, mine, floor items, tasks, summons, caves and finally achievements. Later steps
    /// read what earlier steps restored, for example the unique-item checks rely on the crafted
    /// counts and the inventory.
    /// </summary>
    public void LoadData(int _saveSlotIndex)
    {
        string saveLocation = "SaveFile" + (_saveSlotIndex + 1).ToString() + ".es3";

        es3File = new ES3File(saveLocation); //THIS DOSE NOT LOAD THE FILE! It's a reference to the *.es3 file at the specified location. Less to read and write to.	

        // A file without the time-in-island key counts as no save, so a fresh archipelago is built
        // and nothing else is read.
        if (!es3File.KeyExists("GameStats.instance.timeInIsland"))   //IF NO SAVE FILE IS FOUND
        {
            NewIsle();
            return;
        }

        //************* FIXES DE CONFLITOS DIVERSOS DE LOADS
        if (es3File.KeyExists("GameStats.instance.timeInIsland") && !es3File.KeyExists("DayNightCycle.instance.time")) //ERA O KEY DE 'IPG_1Generato_pos' - Ativava sempre que citasse 'IPG_1Generato_pos' e verificava se ele não tinha o dayNightCycle, se isso ocorria, o save estava com erro
        {
            if (es3File.KeyExists("HoldClickModeAtStart.oneTimeAskClickMode"))
            {
                ES3.DeleteKey("HoldClickModeAtStart.oneTimeAskClickMode", saveLocation, es3File.settings);
            }

            if (InventoryManager.instance != null)
            {
                // The current inventory array is the default, so only index 136 changes; both
                // arrays must have more than 136 entries.
                int[] newInvFix = es3File.Load("InventoryManager.instance.itemsInInv", InventoryManager.instance.itemsInInv);
                InventoryManager.instance.itemsInInv[136] = newInvFix[136];
            }
    
            //ERA OS ITEMS SEGUINTES ANTES DE REMOVER, ERAM PROTEÇÃO PRA CASOS DE FULL GAME, MAS A PARTIR DO DLC1'S FIM, QUALQUER SAVE JÁ VAI TER O KEYS DELE E VAI PASSAR PELO OUTRO FIX
            if (es3File.KeyExists("IPG_0generator_Pos"))
            {            
                ES3.DeleteKey("IPG_0generator_Pos", saveLocation, es3File.settings);
            }
            if (es3File.KeyExists("IPG_1generator_Pos"))
            {            
                ES3.DeleteKey("IPG_1generator_Pos", saveLocation, es3File.settings);
            }

            NewIsle();
            return;
        }

        // Missing upgrade keys fall back to 100 locked skills at tier 0.
        bool[] defaultSkillsUnlocked = new bool[100];
        int[] defaultSkillsTiers = new int[100];
        UpgradesData.instance.skillsUnlocked = es3File.Load<bool[]>("UpgradesData.instance.skillsUnlocked", defaultSkillsUnlocked);
        UpgradesData.instance.skillsTiers = es3File.Load<int[]>("UpgradesData.instance.skillsTiers", defaultSkillsTiers);
        UpgradesData.instance.blockedSkillsList = es3File.Load<List<int>>("UpgradesData.instance.blockedSkillsList", UpgradesData.instance.blockedSkillsList);

        // _max stays true only if every upgrade's saved tier has reached the length of its cost
        // list. A cost list of length 3 means tier 3 counts as maxed, and any lower tier stops the
        // achievement. The break only leaves the inner loop, but _max cannot turn true again.
        bool _max = true;
        for (int i = 0; i < UI_CreditShopManager.instance.upgradeGroups.Length; i++)
        {
            for (int j = 0; j < UI_CreditShopManager.instance.upgradeGroups[i].upgradesList.Length; j++)
            {
                if (UpgradesData.instance.skillsTiers[UI_CreditShopManager.instance.upgradeGroups[i].upgradesList[j].perkInfo.upgradeIndex] < 
                UI_CreditShopManager.instance.upgradeGroups[i].upgradesList[j].perkInfo.costList.Length)
                {
                    _max = false;
                    break;
                }
            }
        }

        if (_max)
        {
            SteamIntegration.instance.UnlockAchievement("Maxed out", 38);
        }
        //fim do teste para vrificar se maxou os upgrades


        //************* FIM


        //ARCHIPELAGO SYSTEM -----------------------
        IslandsManager.instance.maxBiomeIndex = es3File.Load<int>("IslandsManager.instance.maxBiomeIndex", 0); //biome n 0 é forest
        // The archipelago index must be loaded before the spawn loop, since it picks which island
        // list is spawned.
        ArchipelagoManager.instance.archipelagoIndex = es3File.Load<int>("ArchipelagoManager.instance.archipelagoIndex", 0);
        for (int i = 0; i < ArchipelagoManager.instance.archipelagosInfoList[ArchipelagoManager.instance.archipelagoIndex].islands.Length; i++) 
        {
            SaveData_IPG saveData_IPG = ArchipelagoManager.instance.SpawnNewIsland(i);
            IPG_List.Add(saveData_IPG);
        }

        for (int i = 0; i < IPG_List.Count; i++)
        {
            //PRECISA ATUALIZAR OS ISLAND PARENT GENERATORS PRA ELES SABEREM QUEM É O PROXIMO E O ANTERIOR PRO CÓDIGO DO SUMMON FUNCIONAR PADRÃO
            if (i - 1 >= 0)
            {
                IPG_List[i].IsleParentGenerator.IPG_previousBiome = IPG_List[i - 1].IsleParentGenerator;
            }

            if (i + 1 < IPG_List.Count)
            {
                IPG_List[i].IsleParentGenerator.IPG_nextBiome = IPG_List[i + 1].IsleParentGenerator;
            }
        }
        // Index of the island the player was on, defaulting to island 0.
        int _loadIslandIndex = es3File.Load<int>("IslandsManager.currIsleIndex", 0);
        IslandsManager.instance.PassiveIslands = es3File.Load<List<int>>("IslandsManager.passiveIslands", new List<int>());
        // The passive island list is set before this call and before the loop below, which asks
        // IsPassiveIsland for each index.
        IslandsManager.instance.SetCurrentIsland_Load(_loadIslandIndex);

        //Agora declarar qual é o background certo que o jogador vai visitar e carregar somente ele
        for (int i = 0; i < IPG_List.Count; i++)
        {
            if (i == _loadIslandIndex)
            {
                IPG_List[i].LoadData(true, true);
                IPG_List[i].IsleParentGenerator.ToggleIslandObjects(true);

                if (IslandsManager.instance.IsPassiveIsland(i))
                {
                    IPG_List[i].IsleParentGenerator.GetComponent<IPG_PassiveIsland>().UpdateFromLoad();
                }
            }
            else
            {
                IPG_List[i].LoadData(false, true);

                if (IslandsManager.instance.IsPassiveIsland(i))
                {
                    IPG_List[i].IsleParentGenerator.ToggleIslandObjects(true);
                    IPG_List[i].IsleParentGenerator.GetComponent<IPG_PassiveIsland>().UpdateFromLoad();
                }
                else
                {
                    IPG_List[i].IsleParentGenerator.ToggleIslandObjects(false);
                }
            }
            
        }

        //********************

        GameStats.instance.timeInIsland = es3File.Load<float>("GameStats.instance.timeInIsland", 0);
        // The current stats array is the default, so a missing key leaves the stats unchanged.
        int[] statsArrayLenght = GameStats.instance.statsArray;
        GameStats.instance.statsArray = es3File.Load<int[]>("GameStats.instance.statsArray", statsArrayLenght);
        // Copies element by element into the existing array, keeping its object and length; a
        // saved array longer than the current one would run past its end.
        int[] defaultCreaturesKilledInTotalArray = es3File.Load<int[]>("GameStats.instance.creaturesKilledInTotal", GameStats.instance.creaturesKilledInTotal);
        for (int i = 0; i < defaultCreaturesKilledInTotalArray.Length; i++)
        {
            GameStats.instance.creaturesKilledInTotal[i] = defaultCreaturesKilledInTotalArray[i];
        }

        bool[] defaultAchievementsUnlocked = GameStats.instance.achievementsUnlocked;
        GameStats.instance.achievementsUnlocked = es3File.Load<bool[]>("GameStats.instance.achievementsUnlocked", defaultAchievementsUnlocked);
        // Recomputes derived stats after the raw arrays are restored.
        GameStats.instance.updateStats_FromLoad();

        PlayerGarden.instance.credits = es3File.Load<int>("PlayerGarden.instance.credits", 0);
        // Credits are set before the checks and text refresh, which read them.
        PlayerGarden.instance.AddChecks_FromLoad();
        PlayerGarden.instance.UpdateCreditsText();
        PlayerGarden.instance.statBonusEnergy = es3File.Load<float>("PlayerGarden.instance.statBonusEnergy", 0);
        PlayerGarden.instance.statBonusMaxEnergy = es3File.Load<float>("PlayerGarden.instance.statBonusMaxEnergy", 0);
        PlayerGarden.instance.statMaxStamina = es3File.Load<float>("PlayerGarden.instance.statMaxStamina", 100);
        PlayerGarden.instance.statCurrStamina = es3File.Load<float>("PlayerGarden.instance.statCurrStamina", 100);

        //STATUS EFFECT FROM COOKED FOOD
        int[] tempIndexList = new int[0];
        tempIndexList = es3File.Load<int[]>("StatusManager.instance.statusEffectsIndexList", tempIndexList);
        if (tempIndexList.Length >= 1)
        {
            float[] tempDurationList = new float[0];
            tempDurationList = es3File.Load<float[]>("StatusManager.instance.statusEffectsDurationList", tempDurationList);

            StatusManager.instance.LoadStatusEffects(tempIndexList, tempDurationList);
        }

        DayNightCycle.instance.time = es3File.Load<float>("DayNightCycle.instance.time", 0);
        DayNightCycle.instance.days = es3File.Load<int>("DayNightCycle.instance.days", 0);
        DayNightCycle.instance.currWeather = es3File.Load<int>("DayNightCycle.instance.currWeather", 0);
        DayNightCycle.instance.dynamic = es3File.Load<bool>("DayNightCycle.instance.dynamic", true);
        // Applies the restored time, days and weather to the scene.
        DayNightCycle.instance.UpdateFromLoad();

        CraftManager.instance.totalCraftedItems = es3File.Load<int>("CraftManager.instance.totalCraftedItems", CraftManager.instance.totalCraftedItems);
        // Copied in place like the kill counts, so the saved array must not be longer than the
        // current one.
        int[] arrayTemp = es3File.Load<int[]>("CraftManager.instance.craftedTimesList", CraftManager.instance.craftedTimesList);
        for (int i = 0; i < arrayTemp.Length; i++)
        {
            CraftManager.instance.craftedTimesList[i] = arrayTemp[i];
        }

        // Saved arrays become new lists; a missing key gives an empty list.
        int[] newNotesInInv = es3File.Load<int[]>("BottlesManager.instance.notesAlreadyInInv", new int[0]);
        List<int> tempNotesInInv = new List<int>(newNotesInInv);
        BottlesManager.instance.notesAlreadyInInv = tempNotesInInv;

        int[] letterToSpawnNext = es3File.Load<int[]>("BottlesManager.instance.lettersToSpawnNext", new int[0]);
        List<int> tempLetterToNext = new List<int>(letterToSpawnNext);
        BottlesManager.instance.lettersToSpawnNext = tempLetterToNext;

        // Each saved ID other than -1 is turned back into an ItemInfo through ItemList; slots with
        // -1 keep their current value.
        int[] artifactIndexArray = es3File.Load<int[]>("ArtifactsManager.instance.artifactsInUseList", new int[ArtifactsManager.instance.artifactsInUseList.Length]);
        for (int i = 0; i < artifactIndexArray.Length; i++)
        {
            if (artifactIndexArray[i] != -1)
                ArtifactsManager.instance.artifactsInUseList[i] = ItemList.instance.itemList[artifactIndexArray[i]];
        }


        // Hand items are only restored when all three managers exist.
        if (ToolsManager.instance!=null && ItemList.instance != null && InventoryManager.instance != null)
        {
            int[] extraItemsIdArray = es3File.Load<int[]>("ToolsManager.instance.extraItemsInHand", new int[0]);
            List<ItemInfo> itemsInfo = new List<ItemInfo>();

            for (int i = 0; i < extraItemsIdArray.Length; i++)
            {
                itemsInfo.Add(ItemList.instance.itemList[extraItemsIdArray[i]]);
            }

            ToolsManager.instance.extraItemsInHand = itemsInfo;

            ToolsManager.instance.UpdateToolsBar();
            // Calls dawda after 0.2 seconds so the inventory mode is refreshed once the tools bar
            // update has been made.
            Invoke("dawda",0.2f);
        }

        if (InventoryManager.instance != null)
        {
            InventoryManager.instance.itemesPickedInTotal = es3File.Load<int[]>("InventoryManager.instance.itemesPickedInTotal", InventoryManager.instance.itemesPickedInTotal);

            // Copies up to the shorter of the item list and the saved array, clamping negative
            // quantities to 0. With 300 saved entries and 280 items, only the first 280 are copied
            // and the rest are ignored.
            int[] savedInv = es3File.Load<int[]>("InventoryManager.instance.itemsInInv", InventoryManager.instance.itemsInInv);
            int safeLen = Mathf.Min(ItemList.instance.itemList.Length, savedInv.Length);

            for (int i = 0; i < safeLen; i++)
            {
                int qty = savedInv[i];
                if (qty <= 0)
                    qty = 0;

                InventoryManager.instance.itemsInInv[i] = qty;
            }

            InventoryManager.instance.UpdateBackpackSpace();
        }

        #region LISTA DE ITENS _ UNIQUE

        //#################### - VER OS ITENS QUE DEVEM SER DESCONSIDERADOS OU NÃO NO SAVE.            
        //------------------------
        //TOOLS
        for (int i = 0; i < ItemList.instance.itemsTypes[(int)ItemInfo.ItemType.Tool].itemsList.Length; i++)
        {
            ItemInfo item = ItemList.instance.itemsTypes[(int)ItemInfo.ItemType.Tool].itemsList[i];
            if (item.onlyCanCraftOnce && item.toolTier == 0)
            {
                CheckUniqueItem(item);
            }

        }

        //------------------------
        //WEAPONS
        for (int i = 0; i < ItemList.instance.itemsTypes[(int)ItemInfo.ItemType.Weapon].itemsList.Length; i++)
        {
            ItemInfo item = ItemList.instance.itemsTypes[(int)ItemInfo.ItemType.Weapon].itemsList[i];
            if (item.onlyCanCraftOnce && item.toolTier == 0)
            {
                CheckUniqueItem(item);
            }

        }

        //------------------------
        //PET STUFF
        for (int i = 0; i < ItemList.instance.itemsTypes[(int)ItemInfo.ItemType.Pet].itemsList.Length; i++)
        {
            ItemInfo item = ItemList.instance.itemsTypes[(int)ItemInfo.ItemType.Pet].itemsList[i];
            if (item.onlyCanCraftOnce && item.toolTier == 0)
            {
                CheckUniqueItem(item);
            }

        }

        //------------------------
        //ARTIFACT
        for (int i = 0; i<ItemList.instance.itemsTypes[(int)ItemInfo.ItemType.Artifact].itemsList.Length; i++)
        {
            ItemInfo item = ItemList.instance.itemsTypes[(int)ItemInfo.ItemType.Artifact].itemsList[i];
            if (item.onlyCanCraftOnce && item.artifactTier == 0)
            {
                CheckUniqueItem(item);
            }

        }

        #endregion




        // The floating letter is spawned only when the last letter is not held and either item 155
        // is held or the final flag is set.
        if (!InventoryManager.instance.HaveItemInInv(letterInSea.letterInfo.itemID))//SE NÃO TIVER A ÚLTIMA CARTA - NO INVENTÁRIO
        {
            if (InventoryManager.instance.HaveItemInInv(155) || weReachedTheFinal)//SE TIVER O PONTO FINAL NO INVENTÁRIO - ADICIONA A ÚLTIMA CARTA NO MAPA
            {
                Instantiate(letterInSea, letterInSeaSpawnpoint.position, Quaternion.identity);
            }

        }

        // Reads the saved final flag.
        weReachedTheFinal = es3File.Load<bool>("weReachedTheFinal", false);


        //AQUI ESTA MUDANDO A POSSIBILIDADE DE TER UM MONTE DE PET NO INVENTARIO
        PetManager.instance.UpdateFirstPetState();



        BottlesManager.instance.UpdateFromLoad();

        // Lifts the saved position by 0.5 units; a missing key gives the origin plus that lift.
        Vector3 newPos = es3File.Load<Vector3>("PlayerGarden.instance.transform.position", Vector3.zero) + new Vector3(0, 0.5f, 0);
        print("SAVED POS: " + newPos);
        PlayerGarden.instance.initialSpawn = newPos;
        // initialSpawn is set at once, while the teleport itself runs 0.25 seconds later through
        // DelayTpPlayer.
        StartCoroutine("DelayTpPlayer", newPos);
        PlayerGarden.instance.controller.cameraController.currentAngleY = es3File.Load<float>("CameraController.currentAngleY", 0);
        PlayerGarden.instance.controller.cameraController.currentAngleX = es3File.Load<float>("CameraController.currentAngleX", 0);

        // Copied in place; then recipes 0 and 21 are set to 1 whatever the save says.
        int[] newRecipeArray = es3File.Load<int[]>("ResearchManager.instance.RecipesUnlocked", ResearchManager.instance.recipesUnlocked);
        for (int i = 0; i < newRecipeArray.Length; i++)
        {
            ResearchManager.instance.recipesUnlocked[i] = newRecipeArray[i];
        }
         
        ResearchManager.instance.recipesUnlocked[0] = 1; //Free Sausage
        ResearchManager.instance.recipesUnlocked[21] = 1; //Charcoal - TEST

        MineManager.instance.checkpointsArray = es3File.Load<int[]>("MineManager.checkpointsArray", MineManager.instance.checkpointsArray);
        MineManager.instance.chestsRewardsPicked = es3File.Load<int[]>("MineManager.chestsRewardsPicked", MineManager.instance.chestsRewardsPicked);

        // Rebuilds dropped items from the parallel arrays written in _SaveData, taking one pooled
        // ItemPrefab for each entry with a quantity of 1 or more. The three arrays are indexed
        // together, so they must share a length.
        Transform itemsOnFloor = objectPoolerTrans.GetChild(2);
        int[] itemsId = es3File.Load<int[]>("itemsInFloorIds", new int[itemsOnFloor.childCount]);
        int[] itemsQuantity = es3File.Load<int[]>("itemsInFloorQuantity", new int[itemsOnFloor.childCount]);
        Vector3[] itemsPos = es3File.Load<Vector3[]>("itemsInFloorPos", new Vector3[itemsOnFloor.childCount]);
        for (int i = 0; i < itemsQuantity.Length; i++)
        {
            if (itemsQuantity[i] >= 1)
            {
                GameObject item = ObjectPooler.Instance.GetFromPool("ItemPrefab", itemsPos[i], Quaternion.identity);
                item.GetComponent<ItemPrefab>().SetupItemInfo(ItemList.instance.itemList[itemsId[i]], itemsQuantity[i]);
            }
        }

        DeathManager.instance.numberOfDeaths = es3File.Load<int>("DeathManager.instance.numberOfDeaths", 0);

        TasksManager.instance.LoadData(es3File);
        SummonsManager.instance.LoadData(es3File);
        
        // The player always starts outside a cave. The cave indexes and the last entrance position
        // are restored, the position defaulting to (0, 10, 0).
        CaveManager.instance.inCave = false;
        CaveManager.instance.caveBiomeIndex = es3File.Load<int>("CaveManager.instance.caveBiomeIndex",0);
        CaveManager.instance.caveDesignIndex = es3File.Load<int>("CaveManager.instance.caveDesignIndex",0);
        CaveManager.instance.savedPosFromLastEntrance = es3File.Load<Vector3>("CaveManager.instance.savedPosFromLastEntrance",new Vector3(0f,10f,0f));
        CaveManager.instance.LoadData(es3File);
        

        //TIRAR TUDO O QUE PRECISA DO PLAYER ANTES DO UPDATE DE ALGUMA COISA.
        UpdateAllAchievements_FromLoad();
    }

    /// <summary>
    /// Invoked by name from LoadData 0.2 seconds after the tools bar update.
    /// </summary>
    void dawda()
    {
        InventoryManager.instance.UpdateChangeInventoryMode();
    }

    /// <summary>
    /// Started by name from LoadData; waits 0.25 seconds before moving the player controller to the
    /// loaded position.
    /// </summary>
    IEnumerator DelayTpPlayer(Vector3 _pos)
    {
        yield return new WaitForSeconds(0.25f);
        PlayerGarden.instance.controller.Teleport(_pos);
    }

    /// <summary>
    /// Returns the screenshot folder, creating it first if needed so that writing the file does not
    /// fail.
    /// </summary>
    string checkSaveDirectory()
    {
        string fullPath = getSaveDirectory();
        if (!Directory.Exists(fullPath)){
            Directory.CreateDirectory(fullPath);
        }
        return fullPath;
    }

    /// <summary>
    /// Folder named Screenshots under the persistent data path, with a trailing slash so a file
    /// name can be appended directly.
    /// </summary>
    public string getSaveDirectory()
    {
        string saveDir = "Screenshots";
        return Application.persistentDataPath + "/" + saveDir + "/";
    }

    #endregion

    #region Others

    /// <summary>
    /// Toggles the GameObject of every island save component in IPG_List.
    /// </summary>
    public void ToggleAllIslands(bool _state)
    {
        for (int i = 0; i < IPG_List.Count; i++)
        {
            IPG_List[i].gameObject.SetActive(_state);
        }
    }

    /// <summary>
    /// Clamps and hides the credits display at the int maximum, refreshes stats, and grants the
    /// journey achievement and the last letter when the note count qualifies.
    /// </summary>
    void UpdateAllAchievements_FromLoad()
    {
        // Credits is an int, so this is true only when it equals int.MaxValue, and then the
        // credits group is hidden.
        if (PlayerGarden.instance.credits >= int.MaxValue)
        {
            PlayerGarden.instance.credits = int.MaxValue;
            PlayerGarden.instance.creditsGroupGO.SetActive(false);
        }

        GameStats.instance.updateStats_FromLoad();
        PlayerGarden.instance.UpdateStats_FromLoad();

        //---- SE TIVER TERMINADO O JOGO antigo E venceu ou 6 cartas com a última - Desbloquear achievement
        if (BottlesManager.instance.notesAlreadyInInv.Count >= 8 ||
        (BottlesManager.instance.notesAlreadyInInv.Count >= 7 && InventoryManager.instance.HaveItemInInv(letterInSea.letterInfo.itemID)))
        {
            BottlesManager.instance.AddBottleToInv(letterInSea.letterInfo.itemID);
            SteamIntegration.instance.UnlockAchievement("My journey", 44);
        }

    }

    /// <summary>
    /// Verifica o seu inventario, e dependendo de qual tier o item esta, apenas checa qual é true no array de itens craftados, definindo no invenetário
    /// </summary>
    /// <param name="itemToCheck"></param>
    public void CheckUniqueItem(ItemInfo itemToCheck)
    {
        
        // Walks up the crafting chain for at most 50 steps. If the next tier was crafted, this
        // tier is zeroed and the walk moves up; otherwise this tier is set to 1 when crafted and
        // the walk stops. For a chain A to B to C with A and B crafted, A is set to 0, then B is
        // set to 1 and the method returns.
        for (int i = 0; i < 50; i++)
        {
            //se o item tiver como o requisição o próximo item
            //se o próximo item do item não é null e for craftado 1, verifica o nível do item, se craftou ele, deixa 1 ele
            if (itemToCheck.higherTierItemCraft != null) //se o próximo item da line de crafting for diferente de null
            {
                // Uses crafted counts rather than the inventory, so a crafted higher tier always
                // zeroes the lower one.
                if (CraftManager.instance.craftedTimesList[itemToCheck.higherTierItemCraft.itemID] >= 1)//se o proximo item existe no invetario
                {
                    InventoryManager.instance.itemsInInv[itemToCheck.itemID] = 0;//tira o item anterior
                    itemToCheck = itemToCheck.higherTierItemCraft; //pula o "craftItem" e vai pro próximo item com base na comparação anterior
                }
                else
                {
                    if (CraftManager.instance.craftedTimesList[itemToCheck.itemID] >= 1)//se o item existe no invetario
                    {
                        InventoryManager.instance.itemsInInv[itemToCheck.itemID] = 1;

                        // An artifact found this way is also placed in its artifact slot.
                        if (itemToCheck.itemType == ItemInfo.ItemType.Artifact)
                            ArtifactsManager.instance.artifactsInUseList[itemToCheck.artifactIndex] = itemToCheck;

                        return;
                    }
                }
            }
            else //se nao é porque é o ultimo item da linha de crafting
            {
                // Last tier of the chain: it is kept at 1 when crafted.
                if (CraftManager.instance.craftedTimesList[itemToCheck.itemID] >= 1)//se o item existe no invetario
                {
                    InventoryManager.instance.itemsInInv[itemToCheck.itemID] = 1;

                    if (itemToCheck.itemType == ItemInfo.ItemType.Artifact)
                        ArtifactsManager.instance.artifactsInUseList[itemToCheck.artifactIndex] = itemToCheck;

                    return;
                }
                else
                {
                    // If the last tier was never crafted it is set to 0, and the walk ends.
                    InventoryManager.instance.itemsInInv[itemToCheck.itemID] = 0;
                    break;
                }
            }
        }
    }
    #endregion
}
