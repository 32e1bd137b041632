using UnityEngine;

//creates random lightning bolts from the lightning prefab
public class LightningGenerator : MonoBehaviour
{
    public Lightning LightningPrefab;
    public GameObject EndPoint;
    public int NumToSpawn = 5;
    public bool Spawn = true;

    private void Update()
    {

        //create new lightning bolts until done
        if (Spawn)
        {
            // Clearing the flag first limits each request to one batch, and setting it to true
            // again spawns another batch.
            Spawn = false;
            if (EndPoint != null)
            {
                // Without an EndPoint assigned here, each bolt makes its own end object at the
                // world origin when it is enabled.
                LightningPrefab.EndPoint = EndPoint.transform;
            }
            for (int i = 0; i < NumToSpawn; i++)
            {
                Instantiate(LightningPrefab.gameObject, transform.position, Quaternion.identity);
            }
        }
    }
}
