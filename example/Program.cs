// Does the engine's part on the stand-in: lays out a scene, plays frames and prints the bolts.
using UnityEngine;

var end = new GameObject("End");
end.transform.position = new Vector3(0, 0, 8);
var prefab = new GameObject("Bolt");
prefab.SetActive(false);
var bolt = prefab.AddComponent<Lightning>();
bolt.UseTimer = bolt.SetColor = bolt.FadeOut = true;
bolt.Duration = 0.5f;
var generator = new GameObject("Generator").AddComponent<LightningGenerator>();
(generator.LightningPrefab, generator.EndPoint, generator.NumToSpawn) = (bolt, end, 2);
int frame = 0;
do
{
    Engine.Step(0.1f);
    Console.WriteLine($"Frame {++frame}");
    foreach (var line in GameObject.FindObjectsOfType<LineRenderer>())
        Console.WriteLine($"{line.startColor.a:0.00}: " + string.Join(" ", Enumerable.Range(0, line.positionCount).Select(line.GetPosition)));
}
while (GameObject.FindObjectsOfType<Lightning>().Length > 0);
