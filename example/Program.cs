// The host program: loads the "Arena" scene and plays the engine's part, one typed command a line.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Arena.Register();
SceneManager.LoadScene("Arena");
// A zero-length frame before the first command, so the scene has started before any input.
Engine.Frame(0);
float clock = 0;
for (string line; (line = Console.ReadLine()) != null;)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Invariant culture, so "0.5" parses the same whatever the machine's locale.
    float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
    try
    {
        switch (words.FirstOrDefault())
        {
            case "move":
                Arena.Move(Number(1), Number(2));
                break;
            case "mouse":
                Input.mousePosition = new Vector3(Number(1), Number(2), 0);
                break;
            case "press":
                Input.Press(Enum.Parse<KeyCode>(words[1]));
                break;
            case "click":
                Arena.Click(words[1]);
                break;
            case "wait":
                // Steps of 1/60 s; the 0.001 slack absorbs float drift, so "wait 1" runs 60
                // frames, not 61. The clock carries over between waits.
                for (float end = clock + Number(1); clock < end - 0.001f; clock += 1 / 60f)
                {
                    Engine.Frame(1 / 60f);
                }
                Console.WriteLine($"-- time {clock:0.00}");
                Engine.objects.Where(g => g.activeInHierarchy).Select(Screen).Where(s => s != null).ToList().ForEach(Console.WriteLine);
                break;
            default:
                // An empty line or an unknown word gets the same message as a malformed command.
                throw new FormatException();
        }
    }
    catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is InvalidOperationException)
    {
        Console.WriteLine($"unknown command: {line}");
    }
}

// The stand-in renderer: one line for each thing that shows.
static string Screen(GameObject shown) =>
    shown.GetComponent<Renderer>() is { enabled: true }
        ? $"{shown.name} {shown.transform.position}" + (shown.GetComponent<Entity>() is Entity entity ? $" health {entity.currentHealth:0.#}" : "")
    : shown.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text ? $"{shown.name}: {text.text}"
    : shown.GetComponent<Slider>() is Slider slider ? $"{shown.name} {slider.value:0.#}/{slider.maxValue}"
    : shown.GetComponent<Image>() is Image image && image.fillAmount > 0 ? $"{shown.name} {image.fillAmount:0.00}"
    : null;
