/*
 * Floating panel describing a rune: its name, description, type text and the avatars of the
 * characters allowed to use it. Ativar fills it from the database entry for the rune and shows it.
 * With a mouse the panel follows the cursor every frame; with a joystick it stays at the position
 * last passed in. The pivot flips depending on the screen half, so the panel opens toward the
 * middle of the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tooltip : MonoBehaviour {

    public SelecaoPersonagem selecaoPersonagem;
    public RunaDatabase database;
    public RectTransform rectTransform;

    [Header("UI")]
    public Text textoNome; 
    public Text textoDescricao, textoTipo;

    public GameObject[] avatarPersonagens;

    private Runa runa;
    private Vector2 pivot;
    private float middleScreen;
    private Vector3 posicaoAtual;

    void Update () {
		if(!ControleManager.usandoJoystick) {
            Posicionar();
        }
	}

    private void Posicionar() {
        if (!ControleManager.usandoJoystick) {
            posicaoAtual = Input.mousePosition;
        }

        // In the lower half, pivot (-0.1, -0.1) puts the panel above and to the right of the
        // point; in the upper half, (-0.15, 1.15) puts it below and to the right.
        if (posicaoAtual.y < middleScreen) {
            pivot.Set(-0.1f, -0.1f);
        } else {
            pivot.Set(-0.15f, 1.15f);
        }

        rectTransform.pivot = pivot;
        transform.position = posicaoAtual;
    }

    public void Ativar(Runa runa) {
        // The rune is looked up again by ID, so only the ID of the rune passed in matters.
        this.runa = database.FindById(runa.ID);

        if (this.runa != null && this.runa.ID != -1) {
            // Integer division: a height of 1080 gives 540, and so does 1081.
            middleScreen = Screen.height / 2;
            AtualizarTexto();
            Posicionar();
            gameObject.SetActive(true);
        } else {
            Desativar();
        }
    }

    public void Ativar(Runa runa, Vector2 posicao) {
        if (runa != null && runa.ID != -1) {
            // Joystick calls keep this position, because Posicionar replaces it only with the
            // mouse position.
            posicaoAtual = posicao;
            Ativar(runa);
        } else {
            Desativar();
        }
    }

    private void AtualizarTexto() {
        textoNome.text = runa.GetNome();
        textoDescricao.text = runa.GetDescricao();
        textoTipo.text = runa.Tipo == 0 ? Idioma.Instance.GetText("RUNA_FORTIFICADA") : Idioma.Instance.GetText("RUNA_FRAGIL");

        // Every avatar is cleared first, so avatars from a rune shown earlier do not remain.
        for(int i = 0; i < avatarPersonagens.Length; i++) {
            avatarPersonagens[i].SetActive(false);
        }

        if(runa.Permissoes[0] != -1) {
            for(int i = 0; i < runa.Permissoes.Length; i++) {
                avatarPersonagens[runa.Permissoes[i]].SetActive(true);
            }
        }
    }

    public void Desativar() {
        gameObject.SetActive(false);
    }

    public void Desativar(Runa runa) {
        // Hides the panel only if it shows this rune or none, so leaving an old cell after
        // entering a new one does not hide the new tooltip.
        if(this.runa == null || this.runa.ID == runa.ID) {
            Desativar();
        }
    }
}
