/*
 * A networked player name tag. The owning client asks the server to set username, and the server's
 * SyncVar change reaches the clients. Non-owners show the name in usernameText, while the owner
 * hides its own label.
 */
using FishNet.Object;
using FishNet;
using FishNet.Object.Synchronizing;
using TMPro;
using UnityEngine;

public class Net_PlayerInfo : NetworkBehaviour
{
    [SyncVar(OnChange = nameof(OnUsernameChange))]
    public string username;
    public TextMeshProUGUI usernameText;
    void OnUsernameChange(string oldValue, string newValue, bool isServer)
    {
        if (!IsOwner)
        {
            usernameText.text = newValue;
        }
    }


    public override void OnStartClient()
    {
        base.OnStartClient();
        if (IsOwner == false)
            return;
        // On spawn the owner names itself with a random number from 0 to 999998.
        ServerSetName(Random.Range(0, 999999).ToString());
        usernameText.gameObject.SetActive(false);

    }

    void Update()
    {
        if (IsOwner == false)
            return;
        if (Input.GetKeyDown(KeyCode.V))
        {
           // Pressing V renames the player with its owner id, a new random number, and whether
           // this instance is also the server.
           ServerSetName(OwnerId.ToString() + " " + Random.Range(0, 999999).ToString() + " " + IsServer.ToString());
        }
    }




    /// <summary>
    /// This runs on the server, so the SyncVar write there is the one that gets replicated. By
    /// default only the owner may call it.
    /// </summary>
    [ServerRpc]
    void ServerSetName(string _name)
    {
        username = _name;
    }
}
