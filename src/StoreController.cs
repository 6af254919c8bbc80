/*
 * Shows the coin balance and fills the store's coin and booster slots from a web API. Start
 * consumes a one-shot NotificationDeal flag to open the offer dialog, then StoreData posts a
 * request signed from the PrivateKey pref and writes each returned title and price into the slot
 * with the same index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using System;
using LitJson;


public class StoreController : MonoBehaviour
{
    public Text coins;
    public Text[] coinsTitle;
    public Text[] coinsCost;
    public Text[] boosterTitle;
    public Text[] boosterCost;
    public GameObject offerDialog;

    void Start()
    {
        if(!PlayerPrefs.HasKey("NotificationDeal"))
        {
            PlayerPrefs.SetString("NotificationDeal","false");
        }

        // A stored "true" is reset to "false" before the dialog opens, so it shows once for each
        // time the flag becomes true.
        if("true".Equals(PlayerPrefs.GetString("NotificationDeal")))
        {
            PlayerPrefs.SetString("NotificationDeal","false");
            offerDialog.SetActive(true);
        }
        coins.text = string.Empty + PlayerPrefs.GetInt("Coins");
        StartCoroutine(StoreData());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator StoreData()
    {
        string storeAPI = "http://203.0.113.10:80/v1/inappdata";
        
        WWWForm storeForm = new WWWForm();
        // PrivateKey must hold at least 32 characters or Substring throws; those 32, minus spaces,
        // plus ":post" are AES-encrypted (fixed 32-byte key, ECB, PKCS7) and sent as Base64 in
        // sig.
        string final_key = PlayerPrefs.GetString("PrivateKey").Substring(0,32);
        final_key = final_key.Replace(" ",string.Empty);
        string message = final_key+":post";

        byte[] keyArray = System.Text.Encoding.UTF8.GetBytes("REPLACE_WITH_32_CHAR_SECRET_KEY!");
        byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(message);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);


        string signature = Convert.ToBase64String(resultArray, 0, resultArray.Length);
        storeForm.AddField("sig", signature);

        WWW storeWWW = new WWW(storeAPI,storeForm);
        yield return storeWWW;


            JsonData storeData = JsonMapper.ToObject(storeWWW.text);

            for(int i=0;i<storeData["coins"].Count;i++)
            {
                 // The final coins entry is skipped, so coinsTitle and coinsCost need one element
                 // fewer than the reply has coins.
                 if(i == storeData["coins"].Count-1)
                 {
                    continue;
                 }
                 Debug.Log(storeData["coins"][i]["title"]);
                 coinsTitle[i].text = (storeData["coins"][i]["title"]).ToString();
                 // Amounts get "$" before and ".0" after the text, e.g. amount 5 reads "$5.0".
                 coinsCost[i].text = "$"+(storeData["coins"][i]["amount"]).ToString()+".0";
            }

            // Every booster entry is written, so the booster arrays must be at least as long as
            // that list.
            for(int i=0;i<storeData["booster"].Count;i++)
            {
                 Debug.Log(storeData["booster"][i]["title"]);
                 boosterTitle[i].text = (storeData["booster"][i]["title"]).ToString();
                 boosterCost[i].text = "$"+(storeData["booster"][i]["amount"]).ToString()+".0";
            }

            

            Debug.Log(storeWWW.text);
    }
}
