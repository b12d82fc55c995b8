/*
 * Scrolls the renderer's main texture offset, but only while a Player-tagged collider is inside
 * this trigger and the game is not paused.
 */
using UnityEngine;

public class UVScroller : MonoBehaviour
{
    bool visible;
    
    Renderer m_renderer;
    float offsetX;
    float offsetY;

    private const string PLAYER_TAG = "Player";
    public float scrollSpeed_X = 0.5f;
    public float scrollSpeed_Y = 0.5f;


    Vector2 textureOffset = new Vector2();

    void Awake()
    {
        m_renderer = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if(visible && GameManager.jogoPausado != true)
        {
            // The offset is Time.time times the speed, not a running sum, so speed 0.5 at 10
            // seconds gives offset 5 however long scrolling actually ran.
            offsetX = Time.time * scrollSpeed_X;
            offsetY = Time.time * scrollSpeed_Y;

            textureOffset.Set(offsetX, offsetY);

            m_renderer.material.mainTextureOffset = textureOffset;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(PLAYER_TAG))
        {
            visible = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(PLAYER_TAG))
        {
            visible = false;
        }
    }
}
