// Helpers the scene builders use to make GameObjects as the editor would: UI, texts, buttons,
// blank assets.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static class C
    {
        /// <summary>
        /// SetParent with false keeps the local values, so the object sits at its parent's origin.
        /// </summary>
        public static GameObject Obj(string nome, Transform pai = null, string tag = null)
        {
            GameObject go = new GameObject(nome);
            if (pai != null) go.transform.SetParent(pai, false);
            if (tag != null) go.tag = tag;
            return go;
        }

        public static GameObject Obj(string nome, Transform pai, Vector3 posicao)
        {
            GameObject go = Obj(nome, pai);
            // Set after parenting, so posicao is a world position, not local.
            go.transform.position = posicao;
            return go;
        }

        public static GameObject Ui(string nome, Transform pai, string tag = null)
        {
            // UI objects get a RectTransform from the start.
            GameObject go = new GameObject(nome, typeof(RectTransform));
            if (pai != null) go.transform.SetParent(pai, false);
            if (tag != null) go.tag = tag;
            return go;
        }

        public static T Add<T>(this GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        /// <summary>A Text; with a key, an IdiomaText labels it in the chosen language.</summary>
        public static Text Texto(string nome, Transform pai, string texto = "", string key = null, string tag = null)
        {
            GameObject go = Ui(nome, pai, tag);
            Text t = go.AddComponent<Text>();
            t.text = texto;
            // The text is left as given; IdiomaText is given the key for the chosen language.
            if (key != null) go.AddComponent<IdiomaText>().KEY = key;
            return t;
        }

        public static Button Botao(string nome, Transform pai, UnityAction acao = null, string key = null)
        {
            GameObject go = Ui(nome, pai);
            // The Image gives the button a graphic on its own object.
            go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            if (acao != null) b.onClick.AddListener(acao);
            // The label is a child named "Text" with empty text, filled through its key.
            if (key != null) Texto("Text", go.transform, "", key);
            return b;
        }

        public static Toggle Toggle(string nome, Transform pai, bool marcado = true)
        {
            GameObject go = Ui(nome, pai);
            go.AddComponent<Image>();
            Toggle t = go.AddComponent<Toggle>();
            t.isOn = marcado;
            return t;
        }

        public static Slider Slider(string nome, Transform pai, float max = 1, float valor = 0)
        {
            GameObject go = Ui(nome, pai);
            Slider s = go.AddComponent<Slider>();
            // The maximum is set first because a Slider clamps its value: Slider("x", p, 10, 5)
            // would otherwise clamp 5 to the default maximum of 1.
            s.maxValue = max;
            s.value = valor;
            return s;
        }

        public static Image Imagem(string nome, Transform pai, string tag = null)
        {
            return Ui(nome, pai, tag).AddComponent<Image>();
        }

        public static AudioClip Clip(string nome, float duracao = 0.5f)
        {
            return AudioClip.Create(nome, duracao);
        }

        public static AudioClip[] Clips(string prefixo, int quantos)
        {
            AudioClip[] clips = new AudioClip[quantos];
            // Clips("passo", 3) gives passo0, passo1, passo2; a count of 0 gives an empty array.
            for (int i = 0; i < quantos; i++) clips[i] = Clip(prefixo + i);
            return clips;
        }

        public static Sprite Sprite(string nome)
        {
            // Qualified because this method's name hides the Sprite type.
            return UnityEngine.Sprite.Create(nome);
        }
    }
}
