/*
 * Serializable dialog record that holds an id and its speeches.
 */
using System.Collections.Generic;

[System.Serializable]
public class Dialog
{
    public string id;
    public List<Speech> speechs = new List<Speech>();
}
