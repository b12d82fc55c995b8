/*
 * A rune definition read from JSON, with a sprite loaded on demand and a name and description
 * looked up by Referencia.
 */
using UnityEngine;

[System.Serializable]
public class Runa
{
    public int ID { get; set; }
    public int Preco { get; set; }
    public int Tipo { get; set; }
    public bool EfeitoAcumulavel { get; set; }
    public int[] Permissoes { get; set; }
    public string Referencia { get; set; }
    public Sprite Sprite { get; set; }

    public Runa()
    {
        // ID -1 is the value that RunaDatabase.FindById treats as no rune.
        ID = -1;
        Sprite = null;
    }

    public Runa(int id, int preco, int tipo, bool efeitoAcumulavel, int[] permissoes, string referencia)
    {
        this.ID = id;
        this.Preco = preco;
        this.Tipo = tipo;
        this.EfeitoAcumulavel = efeitoAcumulavel;
        this.Permissoes = permissoes;
        this.Referencia = referencia;
    }

    public Runa(Runa runa)
    {
        this.ID = runa.ID;
        this.Preco = runa.Preco;
        this.Tipo = runa.Tipo;
        this.EfeitoAcumulavel = runa.EfeitoAcumulavel;
        // The array reference is shared, not cloned, and Sprite is not copied, so the copy loads
        // its own sprite when it is first asked for.
        this.Permissoes = runa.Permissoes;
        this.Referencia = runa.Referencia;
    }

    private void InstanciarSprite()
    {
        // Loads from a Resources folder: a Referencia of "X" becomes Sprites/Runas/X. If the asset
        // is missing, Sprite stays null and the next call tries again.
        this.Sprite = Resources.Load<Sprite>("Sprites/Runas/" + Referencia);
    }

    public Sprite GetSprite()
    {
        if(Sprite == null)
            InstanciarSprite();

        return Sprite;
    }

    public bool Permitido(int idPersonagem)
    {
        // A first entry of -1 allows every character; Permissoes must have at least one entry.
        if (Permissoes[0] == -1)
            return true;

        for (int i = 0; i < Permissoes.Length; i++)
        {
            if (Permissoes[i] == idPersonagem)
                return true;
        }

        return false;
    }

    public string GetNome()
    {
        return Idioma.Instance.GetText(Referencia + "_NOME");
    }

    public string GetDescricao()
    {
        return Idioma.Instance.GetText(Referencia + "_DESC");
    }
}
