// The host's typed commands: one a line, each answers with what it did.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace Host
{
    public static class Comandos
    {
        /// <summary>
        /// Parses with the invariant culture, so "0.5" reads the same on any system locale; text
        /// that is not a number throws, and Executar turns that into an "erro:" reply.
        /// </summary>
        static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        /// <summary>
        /// Null when no drag is held; "arrastar ... segurar" sets it and "soltar" reads and clears
        /// it, so it lasts between lines.
        /// </summary>
        static Vector2? dedo; // where a held drag's finger is

        /// <summary>
        /// Dispatches on the first word; a missing argument, an unknown path or a bad number throws
        /// inside the try, so every line gets a reply instead of ending the loop.
        /// </summary>
        public static string Executar(string linha)
        {
            // Empty entries are dropped, so "frames   10" still gives ["frames", "10"].
            string[] p = linha.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0) return "";
            try
            {
                switch (p[0])
                {
                    case "clicar":
                        {
                            GameObject alvo = Exigir(p[1]);
                            // The flag returned by Click picks the reply, and false is reported as
                            // inactive.
                            bool clicou = EventSystem.Click(alvo);
                            // Two frames let the click's handlers run before the next command
                            // reads the scene.
                            Engine.RunFrames(2);
                            return (clicou ? "clicou " : "nao clicou (inativo) ") + p[1];
                        }
                    case "arrastar":
                        {
                            // <para>: an object, or a screen point "x,y"; with "segurar" the finger stays down there until "soltar".
                            GameObject de = Exigir(p[1]), para = p[2].Contains(',') ? null : Exigir(p[2]);
                            Vector2 ponto = para != null ? Tela(para) : new Vector2(Num(p[2].Split(',')[0]), Num(p[2].Split(',')[1]));
                            bool segurar = p.Length > 3 && p[3] == "segurar";
                            // The last argument is false only with "segurar".
                            EventSystem.Drag(de, para, ponto, !segurar);
                            // The point is remembered only for a held drag, so a later "soltar"
                            // ends it where the finger stopped.
                            dedo = segurar ? ponto : (Vector2?)null;
                            Engine.RunFrames(2);
                            return "arrastou " + p[1] + " para " + p[2] + (segurar ? " (segurando)" : "");
                        }
                    case "soltar":
                        if (dedo == null) return "nada seguro";
                        // Drag gets no object and the remembered point.
                        EventSystem.Drag(null, null, dedo.Value);
                        dedo = null;
                        Engine.RunFrames(1);
                        return "soltou";
                    case "eixo":
                        // No frame runs here, so the axis is first read when a later command
                        // advances time.
                        Input.SetAxis(p[1], Num(p[2]));
                        return "eixo " + p[1] + " = " + p[2];
                    case "botao":
                        // Only the word "down" presses; any other word, such as "up", releases.
                        Input.SetButton(p[1], p[2] == "down");
                        Engine.RunFrames(1);
                        return "botao " + p[1] + " " + p[2];
                    case "tecla":
                        // Enum.Parse matches KeyCode names with case, so "Space" works and "space"
                        // gives an "erro:" reply.
                        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), p[1]));
                        Engine.RunFrames(1);
                        return "tecla " + p[1];
                    case "tocar":
                        Input.Touch(new Vector2(Num(p[1]), Num(p[2])));
                        Engine.RunFrames(1);
                        return "tocou " + p[1] + " " + p[2];
                    case "frames":
                        Engine.RunFrames(int.Parse(p[1]));
                        return "frames " + p[1];
                    case "segundos":
                        Engine.RunSeconds(Num(p[1]));
                        return "segundos " + p[1];
                    case "deslizar":
                        // An object without a Slider throws here and is reported as an error.
                        Exigir(p[1]).GetComponent<Slider>().value = Num(p[2]);
                        Engine.RunFrames(2);
                        return "deslizou " + p[1] + " para " + p[2];
                    case "ver":
                        return Ver(Exigir(p[1]));
                    case "estado":
                        return Estado.Descrever();
                    case "sair":
                        // Main's loop also stops after a "sair" line.
                        Engine.QuitRequested = true;
                        return "fim";
                    default:
                        return "comando desconhecido: " + p[0] + " (clicar, arrastar, soltar, deslizar, eixo, botao, tecla, tocar, frames, segundos, ver, estado, sair)";
                }
            }
            catch (Exception e)
            {
                return "erro: " + e.Message;
            }
        }

        /// <summary>
        /// The world position becomes the drag point; the Vector2 conversion drops z.
        /// </summary>
        static Vector2 Tela(GameObject obj)
        {
            return obj.transform.position;
        }

        /// <summary>
        /// The exception's message becomes the reply "erro: nao achei &lt;path&gt;".
        /// </summary>
        static GameObject Exigir(string caminho)
        {
            GameObject obj = Achar(caminho);
            if (obj == null) throw new ArgumentException("nao achei " + caminho);
            return obj;
        }

        /// <summary>A GameObject by its path from a root, active or not; "#n" picks the n-th child.</summary>
        public static GameObject Achar(string caminho)
        {
            string[] partes = caminho.Split('/');
            // Every root with the first part's name is tried in turn, and the first one whose
            // whole path resolves wins.
            foreach (GameObject raiz in Engine.Roots())
            {
                if (raiz.name != partes[0]) continue;
                Transform t = raiz.transform;
                // The walk stops at the first part that finds no child.
                for (int i = 1; i < partes.Length && t != null; i++) t = Filho(t, partes[i]);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        // A child by name, or by its order with "#n" (objects the scripts make at run time share one name).
        static Transform Filho(Transform t, string parte)
        {
            if (!parte.StartsWith("#")) return t.Find(parte);
            // "#2" is the third child; an index at or past childCount gives null.
            int n = int.Parse(parte.Substring(1));
            return n < t.childCount ? t.GetChild(n) : null;
        }

        public static string Ver(GameObject obj)
        {
            StringBuilder sb = new StringBuilder();
            Ver(obj.transform, sb, 0);
            return sb.ToString().TrimEnd();
        }

        /// <summary>
        /// Each object is one line, indented two spaces a level, with the values of the components
        /// it has.
        /// </summary>
        static void Ver(Transform t, StringBuilder sb, int nivel)
        {
            GameObject o = t.gameObject;
            // activeSelf is the object's own flag, so a child of an inactive parent is not marked.
            sb.Append(new string(' ', nivel * 2)).Append(o.name).Append(o.activeSelf ? "" : " (inativo)");
            Text texto = o.GetComponent<Text>();
            if (texto != null) sb.Append(" texto=\"").Append(texto.text).Append('"');
            Image imagem = o.GetComponent<Image>();
            if (imagem != null && imagem.sprite != null) sb.Append(" imagem=").Append(imagem.sprite.name);
            Slider slider = o.GetComponent<Slider>();
            // Prints value and maximum, as in "valor=0.5/1".
            if (slider != null) sb.Append(" valor=").Append(slider.value.ToString(CultureInfo.InvariantCulture)).Append('/').Append(slider.maxValue.ToString(CultureInfo.InvariantCulture));
            Toggle toggle = o.GetComponent<Toggle>();
            if (toggle != null) sb.Append(" marcado=").Append(toggle.isOn);
            Renderer malha = o.GetComponent<Renderer>();
            if (malha != null && malha.sharedMaterial != null) sb.Append(" material=").Append(malha.sharedMaterial.name);
            Button botao = o.GetComponent<Button>();
            if (botao != null) sb.Append(" [botao").Append(botao.interactable ? "" : ", inativo").Append(']');
            sb.AppendLine();
            // Recursion stops once nivel reaches 6, so at most seven levels are printed.
            if (nivel < 6)
                foreach (Transform filho in t) Ver(filho, sb, nivel + 1);
        }
    }
}
