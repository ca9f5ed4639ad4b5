/*
 * A scriptable asset that holds dialogs and a lookup by trimmed id, rebuilt after each
 * deserialization. The list constructor fills the same lookup directly.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System;

public class DialogCollection : ScriptableObject, ISerializationCallbackReceiver
{
   public List<Dialog> Dialogs = new List<Dialog>();
   
   [JsonIgnore]
   private Dictionary<string, Dialog> CacheDictionary = new Dictionary<string, Dialog>();

   public DialogCollection(){
   }
   
   public DialogCollection(List<Dialog> list){
       Dialogs = list;
       this.OnAfterDeserialize(); 
   }

   public Dialog GetDialogById(string id)
   {
        id = id.Trim();
        // Throws KeyNotFoundException for an id that is not in the lookup.
        return this.CacheDictionary[id.Trim()];
   }

   public void OnBeforeSerialize()
   {
   }

   public void OnAfterDeserialize(){
       foreach(var dialog in Dialogs)
       {
           // A later dialog whose trimmed id matches an earlier one overwrites it in the lookup.
           CacheDictionary[(dialog.id.Trim())] = dialog;
       }
   }
}
