using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public float smoothing = 5f;
    Vector3 offset;
    public Transform playersParent;
    Transform alvo; // Fica na câmera mas segue o jogador da câmera

    Camera m_Camera;                        // Câmera na qual se aplica o zoom in/out
    public float m_DampTime = 0.2f;         // Tempo para o smoothing do movimento
    public float m_ScreenEdgeBuffer = 4f;   // Buffer na parte inferior e superior da tela dos jogadores
    public float m_MinSize = 9f;            // Tamanho normal da câmera, quando os personagens estão próximos
    public float m_MaxSize = 12f;           // Tamanho máximo quando os personagens estão muito distantes

    float m_ZoomSpeed;
    Vector3 m_MoveVelocity;						// Referencia para o smoothing do movimento
    Vector3 m_DesiredPosition;					// Posicao ate onde a camera tenta chegar.


    void Awake()
    {
        m_Camera = GetComponentInChildren<Camera>();
    }

    void Start()
    {
        // Assumes at least one "Player" object exists at Start; an empty array throws here.
        alvo = GameObject.FindGameObjectsWithTag("Player")[0].transform;
        // Only the horizontal offset is kept, so the camera height stays fixed at its value in the
        // scene.
        offset = transform.position - playersParent.position; // Calcula a diferença entre a camera e o personagem inicialmente
        offset.y = 0;
        transform.position = new Vector3(alvo.position.x, transform.position.y, alvo.position.z) + offset;
    }

    /// <summary>
    /// Runs in FixedUpdate, so the camera moves in step with physics-driven players.
    /// </summary>
    void FixedUpdate()
    {
        if (GameManager.jogoPausado) return;
        
        Move();

        // Zoom only applies in co-op. Solo play keeps the size set in the scene.
        if (GameManager.Instance.Coop)
            Zoom();
    }

    void Move() // Faz com que a câmera siga o alvo
    {
        FindAveragePosition();

        transform.position = Vector3.SmoothDamp(transform.position, m_DesiredPosition, ref m_MoveVelocity, m_DampTime); // Move a camera suavemente
    }

    void Zoom()
    {
        float requiredSize = FindRequiredSize();
        
        // altera o tamanho da camera orthografica, suavemente, com smooth igual a do movimento
        m_Camera.orthographicSize = Mathf.SmoothDamp(m_Camera.orthographicSize, requiredSize, ref m_ZoomSpeed, m_DampTime);
    }

    void FindAveragePosition()
    {
        Vector3 averagePosition = new Vector3();
        int numTargets = 0;

        for (int i = 0; i < GameManager.Instance.jogadores.Length; i++)
        {
            if (GameManager.Instance.jogadores[i] == null) continue;

            averagePosition += GameManager.Instance.jogadores[i].transform.position;
            numTargets++;
        }

        // When there are no players, the average stays at the origin instead of dividing by zero.
        if (numTargets > 0)
            averagePosition /= numTargets;

        // Keeps the camera's own height so SmoothDamp only moves it in the horizontal plane.
        averagePosition.y = transform.position.y;

        m_DesiredPosition = averagePosition + offset;
    }

    float FindRequiredSize() // Encontra o tamanho minimo da camera para caber todos os jogadores
    {
        // Positions are compared in camera-local space, where x and y map to screen width and
        // height.
        Vector3 desiredLocalPos = transform.InverseTransformPoint(m_DesiredPosition);

        float size = 0f;

        for (int i = 0; i < GameManager.Instance.jogadores.Length; i++)
        {
            if (GameManager.Instance.jogadores[i] == null) continue;
            
            Vector3 targetLocalPos = transform.InverseTransformPoint(GameManager.Instance.jogadores[i].transform.position);

            Vector3 desiredPosToTarget = targetLocalPos - desiredLocalPos;

            size = Mathf.Max(size, Mathf.Abs(desiredPosToTarget.y));

            // Horizontal distance is divided by the aspect ratio because orthographicSize is half
            // the height. For example, an x of 16 at 16:9 needs a size of 9.
            size = Mathf.Max(size, Mathf.Abs(desiredPosToTarget.x) / m_Camera.aspect);
        }

        size += m_ScreenEdgeBuffer;

        // Zoom is limited to between 9 and 12 by default, so far-apart players can still leave the
        // view.
        size = Mathf.Clamp(size, m_MinSize, m_MaxSize);

        return size;
    }

    public void SetStartPositionAndSize() // Reposiciona a camera em seu objetivo inicial (apenas encontra a nova media de posicao dos jogadores)
    {
        FindAveragePosition(); // Como no começo da partida a posição dos players reseta, chamar essa função novamente redefine o objetivo

        // Snaps into place without smoothing, which is used when a match starts.
        transform.position = m_DesiredPosition; // Posiciona na posicao media

        m_Camera.orthographicSize = FindRequiredSize();
    }
}
