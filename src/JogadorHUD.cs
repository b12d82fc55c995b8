/*
 * Drives a player label in the world with a name, a health bar and a mana bar, and turns it toward
 * the main camera each frame while the game is not paused. The bar containers are the parents of
 * the fill images. They are resolved again when a show call arrives before Awake has set them.
 */
using UnityEngine;
using UnityEngine.UI;

public class JogadorHUD : MonoBehaviour
{
    public Text nomeText;
    public GameObject barras;
    public Image vidaImage;
    public Image manaImage;
    public Color defaultColor;
    private GameObject barraVida;
    private GameObject barraMana;

    private Camera mainCamera;

    private void Awake()
    {
        SetReferencias();
    }

    private void SetReferencias()
    {
        mainCamera = Camera.main;
        barraVida = vidaImage.transform.parent.gameObject;
        barraMana = manaImage.transform.parent.gameObject;
    }

    void Update()
    {
        if (GameManager.jogoPausado)
            return;

        // Fetches Camera.main again when the cached reference is null or destroyed.
        if (mainCamera == null)
            mainCamera = Camera.main;
        transform.LookAt(mainCamera.transform);
    }

    public void SetNome(string nome)
    {
        nomeText.text = nome;
    }

    public void AtualizarBarraVida(float vidaAtual, int vidaMaxima)
    {
        // vidaAtual is a float, so this is float division: 30 of 120 fills a quarter of the bar.
        vidaImage.fillAmount = vidaAtual / vidaMaxima;
    }

    public void ExibirBarraVida(bool exibir)
    {
        if(barraVida == null)
            SetReferencias();

        barraVida.SetActive(exibir);
    }

    public void ExibirBarraVida(bool exibir, float vidaAtual, int vidaMaxima)
    {
        ExibirBarraVida(exibir, vidaAtual, vidaMaxima, defaultColor);
    }

    /// <summary>
    /// Shows, recolors and fills the bar in one call; the shorter overload passes defaultColor.
    /// </summary>
    public void ExibirBarraVida(bool exibir, float vidaAtual, int vidaMaxima, Color cor)
    {
        ExibirBarraVida(exibir);
        SetCorBarraVida(cor);
        AtualizarBarraVida(vidaAtual, vidaMaxima);
    }

    public void SetCorBarraVida(Color cor)
    {
        vidaImage.color = cor;
    }


    public void ExibirBarraMana(bool exibir)
    {
        if (barraMana == null)
            SetReferencias();

        barraMana.SetActive(exibir);
    }

    public void ExibirBarraMana(bool exibir, float manaAtual, int manaMaxima)
    {
        ExibirBarraMana(exibir);
        AtualizarBarraMana(manaAtual, manaMaxima);
    }

    public void AtualizarBarraMana(float manaAtual, int manaMaxima)
    {
        // Uses the same float ratio as health; for example, 5 of 20 gives 0.25.
        manaImage.fillAmount = manaAtual / manaMaxima;
    }

    public void ExibirBarras(bool exibir)
    {
        barras.SetActive(exibir);
    }
}
