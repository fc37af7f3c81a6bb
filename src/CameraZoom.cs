/*
 * Drives a Cinemachine virtual camera's orthographic size. In normal play, a coroutine started in
 * Start applies scroll-wheel zoom, clamped between the current limits. ZoomIn stops that coroutine
 * and places a helper focus object at the player, which the camera then follows. It glides that
 * object to a target and shrinks the size down to qtdZoom. ZoomOut glides the helper back to the
 * player and grows the size to half of zoomMax. It then restores the lower limit, follows the
 * player again and resumes scroll zoom. Start must run before either call, since it creates the
 * helper and fetches the camera.
 */
using UnityEngine;
using System.Collections;
using Cinemachine;

public class CameraZoom : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances destroy their own object.
    /// </summary>
    public static CameraZoom Instance { get; private set; }

    [SerializeField] private float speedZoom = .5f;
    [SerializeField] private float zoomMin = 5f;
    [SerializeField] private float zoomMax = 10;
    [SerializeField] private Transform player;

    private float zoom;
    /// <summary>
    /// Limits read by ActiveZoom's clamp; the focus coroutines overwrite them.
    /// </summary>
    private float zoomMinActual = 5f;
    private float zoomMaxActual = 10f;
    private CinemachineVirtualCamera cam;
    private GameObject supFocus;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player").transform;
        }
    }

    void Start()
    {
        // Empty object the camera follows while focusing, so the view can move away from the
        // player.
        supFocus = new GameObject();
        cam = GetComponent<CinemachineVirtualCamera>();
        // Started by name so that StopCoroutine("ActiveZoom") in ZoomIn can halt it; stopping by
        // string only affects coroutines started with that string.
        StartCoroutine("ActiveZoom");
    }

    public void ZoomIn(Transform target, float qtdZoom, float speed)
    {
        StopCoroutine("ActiveZoom");
        StartCoroutine(ToFocus(target, qtdZoom, speed, true));
    }

    IEnumerator ToFocus(Transform target, float qtdZoom, float speed, bool isZoomIn)
    {
        if (isZoomIn)
        {
            supFocus.transform.position = player.position;
            cam.m_Follow = supFocus.transform;
            zoomMinActual = qtdZoom;
        }
        else
        {
            // On the way out, qtdZoom becomes the upper clamp limit that ActiveZoom applies once
            // it resumes.
            zoomMaxActual = qtdZoom;
            supFocus.transform.position = new Vector3(supFocus.transform.position.x, -.35f, supFocus.transform.position.z);
        }


        while (true)
        {
            // Moves 10 units per second; MoveTowards never overshoots, so the distance reaches
            // zero and the loop ends.
            float step = 10 * Time.deltaTime; 
            supFocus.transform.position = Vector3.MoveTowards(supFocus.transform.position, target.position, step);
            if(Vector3.Distance(supFocus.transform.position,target.position) < 0.001f)
            {
                break;
            }
            yield return new WaitForFixedUpdate();
        }

        // Once there, zooming in shrinks the size to qtdZoom and zooming out grows it back.
        StartCoroutine(isZoomIn ? ZoomFocus(speed, qtdZoom) : RemoveZoom(speed));
    }

    IEnumerator ZoomFocus(float speed, float qtdZoom)
    {
        while (true)
        {
            // Shrinks by a fixed amount per physics step, not scaled by time. From size 10 at
            // speed 0.5 toward 6, it stops after 8 steps.
            cam.m_Lens.OrthographicSize -= speed;

            if (cam.m_Lens.OrthographicSize <= qtdZoom)
            {
                break;
            }
            yield return new WaitForFixedUpdate();
        }
    }

    public void ZoomOut(float speed)
    {
        StartCoroutine(ToFocus(player, 5, speed, false));
    }

    IEnumerator RemoveZoom(float speed)
    {
        while (true)
        {
            cam.m_Lens.OrthographicSize += speed;

            // With zoomMax 10, growth stops once the size reaches 5.
            if (cam.m_Lens.OrthographicSize >= zoomMax / 2)
            {
                // Syncs zoom with the current size so the resumed scroll zoom does not jump back
                // to an old value.
                zoom = cam.m_Lens.OrthographicSize;
                zoomMinActual = zoomMin;
                StartCoroutine("ActiveZoom");
                cam.m_Follow = player;
                break;
            }
            yield return new WaitForFixedUpdate();
        }
    }

    IEnumerator ActiveZoom()
    {
        while (true)
        {
             // Scrolling down raises the size (zooms out); scrolling up lowers it.
             if (Input.GetAxis("Mouse ScrollWheel") < 0)
             {
                 zoom += speedZoom;
             }
             else if (Input.GetAxis("Mouse ScrollWheel") > 0)
             {
                 zoom -= speedZoom;
             }

             // min - max
             cam.m_Lens.OrthographicSize = zoom = Mathf.Clamp(zoom, zoomMinActual, zoomMaxActual);

             yield return new WaitForFixedUpdate();
        }
    }
}
