/*
 * Turns a plain-text script into calls on the stub engine: Main resets EngineHost, has Scenes
 * register the build scenes and prefabs, loads build index 0, then hands each input line to Run.
 * Game time moves only inside EngineHost.Step, which wait, tap and click call; press, release,
 * axis and mouse only change input state that the next step reads. Show builds the text report:
 * Describe walks active objects depth first, What turns each known component into a short suffix,
 * and the GUI lines, screen mode, volume and cursor follow.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part: registers the scenes and prefabs, loads scene 0, then reads one command
/// a line from standard input (wait, press, release, tap, axis, mouse, click, send, show; # starts
/// a comment) until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        // Reset must come first: it clears the scene table and the prefab registry that Register
        // fills, and restores time, input, screen and random state.
        EngineHost.Reset();
        Scenes.Register();
        EngineHost.LoadScene(0);
        string line;
        while ((line = Console.ReadLine()) != null && !EngineHost.QuitRequested)
        {
            Run(line);
        }
        if (EngineHost.QuitRequested)
        {
            Console.WriteLine("The game quit.");
        }
    }

    public static void Wait(float seconds)
    {
        // Each step is one 1/60 s frame, so wait 0.5 runs Math.Round(30) = 30 steps and wait 0.004
        // rounds 0.24 down to 0 steps; the quit check ends the wait at the frame that quit.
        for (int i = 0; i < Math.Round(seconds * 60) && !EngineHost.QuitRequested; i++)
        {
            EngineHost.Step();
        }
    }

    /// <summary>Runs one command line.</summary>
    public static void Run(string line)
    {
        int hash = line.IndexOf('#');
        // Text after # is dropped before splitting, so "press Fire1 # jump" gives the words press
        // and Fire1; a line that is blank or only a comment returns early.
        string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "wait":
                Wait(Number(words[1]));
                break;
            case "press":
                EngineHost.Press(rest);
                break;
            case "release":
                EngineHost.Release(rest);
                break;
            // The key is held for exactly one frame: the first step sees it go down, the second
            // sees it come up.
            case "tap":
                EngineHost.Press(rest);
                EngineHost.Step();
                EngineHost.Release(rest);
                EngineHost.Step();
                break;
            case "axis":
                EngineHost.SetAxis(words[1], Number(words[2]));
                break;
            case "mouse":
                EngineHost.SetMousePosition(Number(words[1]), Number(words[2]));
                break;
            case "click":
                EngineHost.Click(rest);
                EngineHost.Step();
                break;
            case "send":
                // The last word is the message and everything between it and the command is the
                // object name: "send Main Camera Shake" finds Main Camera and sends Shake.
                GameObject target = GameObject.Find(string.Join(" ", words.Skip(1).Take(words.Length - 2)));
                if (target == null)
                {
                    Console.WriteLine("No active object of that name.");
                    break;
                }
                target.SendMessage(words[words.Length - 1]);
                break;
            case "show":
                Console.Write(Show(words.Length > 1 ? rest : null));
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
    }

    static float Number(string text)
    {
        // Invariant culture keeps "0.5" a decimal whatever the machine's locale; text that is not
        // a number throws FormatException.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static string F(float f)
    {
        // At most two decimals with trailing zeros dropped: 2 prints as 2, 1.256 as 1.26.
        return f.ToString("0.##", CultureInfo.InvariantCulture);
    }

    static string V(Vector3 v)
    {
        return "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")";
    }

    /// <summary>What the screen shows: the whole scene, or the subtree of the active object name.</summary>
    public static string Show(string name = null)
    {
        StringBuilder sb = new StringBuilder();
        Scene scene = SceneManager.GetActiveScene();
        sb.AppendLine("Scene " + scene.name + " (" + scene.buildIndex + ")");
        if (name != null)
        {
            GameObject go = GameObject.Find(name);
            if (go == null)
            {
                sb.AppendLine("No active object " + name);
                return sb.ToString();
            }
            Describe(go.transform, 0, sb);
        }
        else
        {
            foreach (GameObject root in EngineHost.RootObjects().Where(o => o.activeSelf))
            {
                Describe(root.transform, 0, sb);
            }
        }
        // DrawnThisFrame is what OnGUI drew during the last step, so no GUI lines appear until at
        // least one step has run.
        foreach (string drawn in EngineHost.DrawnThisFrame)
        {
            sb.AppendLine("GUI " + drawn);
        }
        Texture2D cursor = EngineHost.CurrentCursor;
        sb.AppendLine("fullscreen " + (Screen.fullScreen ? "on" : "off") + ", volume " + F(AudioListener.volume)
            + ", cursor " + (cursor == null ? "none" : cursor.name));
        return sb.ToString();
    }

    static void Describe(Transform t, int depth, StringBuilder sb)
    {
        sb.Append(new string(' ', depth * 2)).Append(t.gameObject.name).Append(' ').Append(V(t.position));
        // Vector3 inequality uses a small tolerance, so a scale within about 1e-5 of one is left
        // out.
        if (t.localScale != Vector3.one)
        {
            sb.Append(" scale ").Append(V(t.localScale));
        }
        // Transform is among the components, but What gives an empty string for it and for every
        // type it does not list.
        foreach (Component c in t.gameObject.GetComponents<Component>())
        {
            sb.Append(What(c));
        }
        sb.AppendLine();
        foreach (Transform child in t)
        {
            if (child.gameObject.activeSelf)
            {
                Describe(child, depth + 1, sb);
            }
        }
    }

    static string What(Component c)
    {
        SpriteRenderer sprite = c as SpriteRenderer;
        if (sprite != null)
        {
            // A disabled SpriteRenderer adds nothing, unlike a disabled Text, which prints as
            // hidden.
            return sprite.enabled ? " | sprite " + (sprite.sprite == null ? "none" : sprite.sprite.name) + (sprite.flipX ? " flipped" : "")
                + (sprite.color.a < 1 ? " alpha " + F(sprite.color.a) : "")
                + (sprite.material.name != "Sprites-Default" ? " material " + sprite.material.name : "") : "";
        }
        Text text = c as Text;
        if (text != null)
        {
            return text.enabled ? " | text \"" + text.text + "\"" + (text.color.a < 1 ? " alpha " + F(text.color.a) : "") : " | text hidden";
        }
        Image image = c as Image;
        if (image != null)
        {
            return " | image " + (image.sprite == null ? "none" : image.sprite.name) + " fill " + F(image.fillAmount);
        }
        Light light = c as Light;
        if (light != null)
        {
            return " | light " + (light.enabled ? "on " : "off ") + F(light.intensity) + " range " + F(light.range);
        }
        AudioSource audio = c as AudioSource;
        if (audio != null)
        {
            return " | audio " + (audio.clip == null ? "none" : audio.clip.name) + (audio.isPlaying ? " playing" : audio.paused ? " paused" : " stopped");
        }
        Toggle toggle = c as Toggle;
        if (toggle != null)
        {
            return " | toggle " + (toggle.isOn ? "on" : "off");
        }
        Animator animator = c as Animator;
        // The state stays null until the game calls Animator.Play, and until then the animator is
        // not shown.
        if (animator != null && EngineHost.AnimatorState(animator) != null)
        {
            return " | animation " + EngineHost.AnimatorState(animator);
        }
        return "";
    }
}
