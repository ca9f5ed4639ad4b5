/*
 * Editor helper that fills a CountX by CountZ grid of Prefab copies under this object, offset by
 * index and named NamePrefix plus a running number.
 */
using NaughtyAttributes;
using UnityEngine;

public class LocatorTiler : MonoBehaviour
{
    public int CountX;
    public int CountZ;
    public float OffsetX;
    public float OffsetZ;
    public GameObject Prefab;
    public string NamePrefix;

    [ContextMenu("Tile!")]
    public void Tile()
    {
        int count = 0;
        for (int i = 0; i < CountX; i++)
        {
            for (int j = 0; j < CountZ; j++)
            {
                // Numbering runs along Z first, e.g. CountZ 3 makes i=1, j=0 number 4.
                count++;
                var go = Instantiate(Prefab, transform);
                go.transform.position += new Vector3 (i*OffsetX,0, j*OffsetZ);
                go.name = NamePrefix + count;
			}
		}
    }
}
