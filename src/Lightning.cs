using System.Collections;
using UnityEngine;

/// <summary>
/// Rendering goes through the LineRenderer on this object, so it must be present before OnEnable
/// runs.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class Lightning : MonoBehaviour
{
    public int NumberOfSegments = 12;//number of segments to create
    public float Randomness = 0.01f;//value to randomize offset
    public float Radius = 10f;
    public float Duration = 1f;
    public float FrameRate = 10f;//the framerate at which to refresh. 0 = once.
    public bool FadeOut = true;
    public Transform EndPoint;//the end point of the lightning bolt
    public bool UseTimer;
    public bool SetColor;
    public Color StartColor = Color.white;
    public Color EndColor = Color.white;

    private Vector2 midPoint;//when creating nodes, keep track of position
    private float maxZ;
    private float timer;
    private LineRenderer lineRenderer;
    private GameObject endGameObject;
    private int vertCount;

    private void OnEnable()
    {
        lineRenderer = GetComponent<LineRenderer>();
        // Local space is needed because the points are laid out along local z toward the target,
        // and LookAt turns that axis to face it.
        lineRenderer.useWorldSpace = false;

        if (SetColor) lineRenderer.SetColors(StartColor, EndColor);

        //if no end point is set create one
        if (EndPoint == null)
        {
            // The made-up end point sits at the world origin, and it is the only end object this
            // bolt switches off when its timer runs out.
            endGameObject = new GameObject("EndPoint");
            EndPoint = endGameObject.transform;
        }

        //Look at target
        transform.LookAt(EndPoint);
        //and check if this is going to animated or just rendered at once.

        if (FrameRate > 0)
            StartCoroutine(AnimateLightning());

        else RenderLightning();

    }

    public void RenderLightning()
    {
        if (vertCount != NumberOfSegments)
        {
            lineRenderer.SetVertexCount(NumberOfSegments);
            vertCount = NumberOfSegments;
        }
        //add random offset
        //the midpoint is the vector of the random offset to create bends in the line
        midPoint = Random.insideUnitCircle * Radius;

        //this bit is just to grab the magnitude from our sudo-vector
        //the assumption is that the straight line from self to target is along the z-axis for easier managment.
        maxZ = (EndPoint.position - transform.position).magnitude;


        //starting at one and ending one from end, guaruntees no
        //offsets on either end.
        for (int i = 1; i < NumberOfSegments - 1; i++)
        {
            //calculate current distance along Z axis
            float z = i * maxZ / (NumberOfSegments - 1);

            //creates a parabaloid equation from midpoint = f(x,y)
            float x = (-midPoint.x * Mathf.Pow(z, 2) / (2 * maxZ)) + (z * midPoint.x / 2);

            // The offset is zero at z = 0 and at z = maxZ and peaks at maxZ * midPoint / 8
            // halfway. With maxZ = 8 and midPoint.y = 2, that gives y = 2 at z = 4.
            float y = (-midPoint.y * Mathf.Pow(z, 2) / (2 * maxZ)) + (z * midPoint.y / 2);

            //creates offset vector
            Vector3 zOffset = new Vector3(x + Random.Range(Randomness, -Randomness), y + Random.Range(Randomness, -Randomness), z);

            //sets the point
            lineRenderer.SetPosition(i, zOffset);
        }
        //origin and end points are known relative positions, so set them as
        //such
        lineRenderer.SetPosition(0, Vector3.zero);
        // The last index is NumberOfSegments - 1, so NumberOfSegments must be at least 2 or these
        // two fixed points collide or go out of range.
        lineRenderer.SetPosition(NumberOfSegments - 1, new Vector3(0, 0, maxZ));

    }
    /// <summary>
    /// animates the render method
    /// </summary>
    /// <returns>IEnumerator to animate the lightning</returns>
    public IEnumerator AnimateLightning()
    {
        while (FrameRate > 0)
        {
            RenderLightning();
            // A FrameRate of 10 redraws every 0.1 seconds. Setting it to zero or below ends the
            // loop after the current wait.
            yield return new WaitForSeconds(1 / FrameRate);
        }
    }

    private void Update()
    {
        //Look at target
        transform.LookAt(EndPoint);

        if (SetColor) lineRenderer.SetColors(StartColor, EndColor);

        if (timer < Duration && UseTimer)
        {
            timer += Time.deltaTime;
            if (FadeOut && SetColor)
            {
                // Lerp starts from the alpha that has already faded, so the alpha drops faster
                // than a straight line and reaches 0 when timer reaches Duration.
                StartColor.a = Mathf.Lerp(StartColor.a, 0, timer / Duration);
                EndColor.a = Mathf.Lerp(EndColor.a, 0, timer / Duration);
            }

            if (timer >= Duration)
            {
                if (endGameObject != null) endGameObject.SetActive(false);
                // The timer is never reset here, so re-enabling the object after it has timed out
                // skips the countdown and leaves the colors faded.
                gameObject.SetActive(false);
            }
        }
    }
}
