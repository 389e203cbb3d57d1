/*
 * Holds the fixed set of named image looks that the viewer can pick from, built once in the
 * PresetManager constructor and read back by name through Get. Each ImagePreset carries general
 * adjustments (Brightness, Contrast, Gamma, Saturation, Hue, Blur, Sharpen) and an optional
 * FilmPreset with per-channel gains, black lift, gamma and noise. Fields left out of an
 * initializer keep their declared defaults: 1.0f for Brightness, Contrast, Gamma and Saturation,
 * and 0 for Hue, Blur, Sharpen and every FilmPreset field. Get returns the stored instance itself,
 * so a caller that changes one of its fields changes it for every later lookup of that name.
 */
namespace ZoomixImageViewer;

/// <summary>
/// Every field is a plain public double except Noise, which is an int, and nothing here checks
/// ranges; the presets below use Saturation from 0.0 to 1.45, BlackLift from -10 to 35 and Noise
/// from 0 to 28.
/// </summary>
public class FilmPreset
{
    public double Saturation;

    public double Red;
    public double Green;
    public double Blue;

    public double Contrast;

    /// <summary>
    /// BlackLift may be negative: two presets below set it to -4 and -10.
    /// </summary>
    public double BlackLift;

    public double Gamma;

    public int Noise;
}

/// <summary>
/// General adjustments are floats, unlike the doubles in FilmPreset, so values move between the two
/// levels with a conversion.
/// </summary>
public class ImagePreset
{
    public float Hue;

    public float Blur;

    public float Sharpen;

    /// <summary>
    /// Film is nullable, and two presets below leave it null.
    /// </summary>
    public FilmPreset? Film;

    /// <summary>
    /// Brightness, Contrast, Gamma and Saturation start at 1.0f while Hue, Blur and Sharpen start
    /// at 0, so a preset that sets only Blur still carries 1.0f for those four.
    /// </summary>
    public float Brightness = 1.0f;

    public float Contrast = 1.0f;

    /// <summary>
    /// Only the first preset sets this general Gamma, and only to its default 1.0f; every other
    /// preset leaves it at 1.0f and puts its gamma in Film.Gamma.
    /// </summary>
    public float Gamma = 1.0f;

    public float Saturation = 1.0f;
}

public class PresetManager
{
    /// <summary>
    /// The getter hands out the live dictionary, so callers can add, replace or remove presets. The
    /// default string comparer makes keys ordinal and case-sensitive, and assigning through the
    /// indexer replaces an existing key instead of throwing.
    /// </summary>
    public Dictionary<string, ImagePreset> Presets { get; } = [];

    /// <summary>
    /// Several presets set Brightness, Contrast and Saturation at both levels, sometimes to the
    /// same value. ImageProcessor.ApplyPreset applies the film stage and then the general values, so
    /// they stack; change both levels together to keep a look stable.
    /// </summary>
    public PresetManager()
    {
        // Every general field is set explicitly to its default and Film is null, so this entry
        // equals a bare new ImagePreset().
        Presets["ノーマル"] = new ImagePreset
        {
            Film = null,
            Brightness = 1.0f,
            Contrast = 1.0f,
            Gamma = 1.0f,
            Saturation = 1.0f,
            Hue = 0.0f,

            Sharpen = 0.0f,
            Blur = 0.0f
        };

        // Only Film, Blur and Sharpen are set, and Sharpen 0f repeats the default, so all four
        // general levels stay at 1.0f.
        Presets["ソフトフォーカス"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.08,

                Red = 1.04,
                Green = 1.00,
                Blue = 1.06,

                Contrast = 0.92,

                BlackLift = 12,

                Gamma = 1.06,

                Noise = 0
            },

            Blur = 2.0f,
            Sharpen = 0f
        };

        // Channel gains are all 1.00 and BlackLift is -4, one of the two negative lifts; Sharpen
        // 6.0f ties for the highest Sharpen of any preset.
        Presets["美肌加工除去シャープ"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 0.96,

                Red = 1.00,
                Green = 1.00,
                Blue = 1.00,

                Contrast = 1.18,

                BlackLift = -4,

                Gamma = 0.94,

                Noise = 2
            },

            Blur = 0f,
            Sharpen = 6.0f
        };

        // Film.Saturation is 0.0 while the general Saturation stays at its 1.0f default, unlike
        // the later preset that sets 0.00 at both levels.
        Presets["ノーマル白黒"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 0.0,

                Red = 1.0,
                Green = 1.0,
                Blue = 1.0,

                Contrast = 1.0,

                BlackLift = 0,

                Gamma = 1.0,

                Noise = 0
            },

            Blur = 0f,
            Sharpen = 0f
        };


        // Saturation and Contrast are 1.20 at both levels, an example of the stacked pair the
        // constructor note describes; Brightness 1.05f is set only at the general level.
        Presets["ダイナミック"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.20,

                Red = 1.05,
                Green = 1.05,
                Blue = 1.05,

                Contrast = 1.20,

                BlackLift = 0,

                Gamma = 0.95,

                Noise = 2
            },

            Brightness = 1.05f,
            Contrast = 1.20f,
            Saturation = 1.20f,
            Sharpen = 0.8f
        };

        // Hue 8.0f is the largest positive Hue in the table, and Sharpen stays at its default 0.
        Presets["写ルンです"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.20,

                Red = 1.20,
                Green = 1.05,
                Blue = 0.75,

                Contrast = 1.05,

                BlackLift = 15,

                Gamma = 0.95,

                Noise = 10
            },

            Brightness = 1.10f,
            Contrast = 1.05f,
            Saturation = 1.20f,
            Hue = 8.0f,
            Blur = 0.5f
        };

        // BlackLift 35 and Blur 3.0f are the highest lift and blur in the table, and only one
        // later preset shares both values.
        Presets["VHS"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 0.85,

                Red = 1.08,
                Green = 1.00,
                Blue = 0.92,

                Contrast = 0.82,

                BlackLift = 35,

                Gamma = 1.18,

                Noise = 10
            },

            Blur = 3.0f,
            Sharpen = 0f
        };

        // Green 0.92 is the only green gain below 1.00 in the table.
        Presets["PC98エロゲ"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.15,

                Red = 1.18,
                Green = 0.92,
                Blue = 1.12,

                Contrast = 1.28,

                BlackLift = 6,

                Gamma = 0.92,

                Noise = 8
            },

            Blur = 1.0f,
            Sharpen = 2.0f
        };

        // Blur and Sharpen are both non-zero here, as in several presets below; a preset has no
        // field for the order of the two, so that order comes from whatever applies it.
        Presets["PS2_DVD"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.05,

                Red = 1.03,
                Green = 1.00,
                Blue = 0.98,

                Contrast = 1.00,

                BlackLift = 10,

                Gamma = 1.02,

                Noise = 4
            },

            Blur = 2.0f,
            Sharpen = 1.0f
        };

        // Sharpen 5.0f is the highest after the two presets at 6.0f.
        Presets["ニコニコ動画2008"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.18,

                Red = 1.06,
                Green = 1.00,
                Blue = 0.95,

                Contrast = 1.25,

                BlackLift = 6,

                Gamma = 0.95,

                Noise = 18
            },

            Blur = 1.0f,
            Sharpen = 5.0f
        };

        // Noise 25 is the highest after the 28 set further down.
        Presets["ガラケーカメラ"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.22,

                Red = 1.12,
                Green = 1.00,
                Blue = 1.05,

                Contrast = 1.15,

                BlackLift = 12,

                Gamma = 1.00,

                Noise = 25
            },

            Blur = 1.0f,
            Sharpen = 6.0f
        };

        Presets["Instagram2012"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 0.92,

                Red = 1.10,
                Green = 1.02,
                Blue = 0.88,

                Contrast = 0.90,

                BlackLift = 32,

                Gamma = 1.12,

                Noise = 5
            },

            Blur = 1.0f,
            Sharpen = 0f
        };

        Presets["CCDデジカメ"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.25,

                Red = 1.00,
                Green = 1.02,
                Blue = 1.15,

                Contrast = 1.10,

                BlackLift = 8,

                Gamma = 0.98,

                Noise = 14
            },

            Blur = 0f,
            Sharpen = 3.0f
        };

        // Film.Saturation 1.45 is the highest film saturation in the table, and no general level
        // is set, so those stay at 1.0f.
        Presets["Technicolor"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.45,

                Red = 1.25,
                Green = 1.15,
                Blue = 0.82,

                Contrast = 1.18,

                BlackLift = 5,

                Gamma = 0.96,

                Noise = 4
            },

            Blur = 0f,
            Sharpen = 2.0f
        };

        Presets["香港映画1990"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.12,

                Red = 1.08,
                Green = 1.12,
                Blue = 0.90,

                Contrast = 1.20,

                BlackLift = 14,

                Gamma = 0.98,

                Noise = 10
            },

            Blur = 1.0f,
            Sharpen = 1.0f
        };

        Presets["退廃アニメOVA"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 0.82,

                Red = 0.96,
                Green = 1.00,
                Blue = 1.15,

                Contrast = 1.25,

                BlackLift = 4,

                Gamma = 0.92,

                Noise = 8
            },

            Blur = 1.0f,
            Sharpen = 3.0f
        };

        // Noise 28 is the largest in the table; like the other preset with BlackLift 35, it also
        // uses Blur 3.0f.
        Presets["8mmフィルム"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 0.78,

                Red = 1.18,
                Green = 1.05,
                Blue = 0.82,

                Contrast = 0.85,

                BlackLift = 35,

                Gamma = 1.20,

                Noise = 28
            },

            Blur = 3.0f,
            Sharpen = 0f
        };

        Presets["クロスプロセス"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.35,

                Red = 1.18,
                Green = 1.12,
                Blue = 1.22,

                Contrast = 1.18,

                BlackLift = 8,

                Gamma = 0.96,

                Noise = 6
            },

            Blur = 0f,
            Sharpen = 2.0f
        };

        Presets["2000年代デジカメ"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.3,

                Red = 1.00,
                Green = 1.08,
                Blue = 1.18,

                Contrast = 1.12,

                BlackLift = 3,

                Gamma = 0.98,

                Noise = 0
            },

            Blur = 0f,
            Sharpen = 4.0f
        };

        Presets["深夜アニメ2006"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.02,

                Red = 1.08,
                Green = 1.00,
                Blue = 0.96,

                Contrast = 1.05,

                BlackLift = 10,

                Gamma = 1.02,

                Noise = 4
            },

            Blur = 1.0f,
            Sharpen = 1.0f
        };

        Presets["CRTゲーム"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.20,

                Red = 1.08,
                Green = 1.00,
                Blue = 1.10,

                Contrast = 1.15,

                BlackLift = 18,

                Gamma = 1.08,

                Noise = 10
            },

            Blur = 2.0f,
            Sharpen = 0f
        };

        Presets["昭和ブラウン管TV"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 0.82,

                Red = 1.08,
                Green = 1.00,
                Blue = 0.92,

                Contrast = 0.88,

                BlackLift = 28,

                Gamma = 1.10,

                Noise = 6
            },

            Blur = 2.0f,
            Sharpen = 0f
        };

        // Contrast is 0.70 at the film level but 0.75f at the general level, while Saturation
        // matches at 0.70 on both.
        Presets["昭和の絵葉書"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 0.70,

                Red = 1.10,
                Green = 1.00,
                Blue = 0.90,

                Contrast = 0.70,

                BlackLift = 20,

                Gamma = 1.10,

                Noise = 20
            },

            Brightness = 1.05f,
            Contrast = 0.75f,
            Saturation = 0.70f,
            Blur = 1.5f
        };

        // Saturation is zero and Contrast 1.30 at both levels, unlike the earlier preset whose
        // Film.Saturation is 0.0 but whose general Saturation stays 1.0f.
        Presets["戦前白黒写真"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 0.00,

                Red = 1.00,
                Green = 1.00,
                Blue = 1.00,

                Contrast = 1.30,

                BlackLift = 25,

                Gamma = 0.90,

                Noise = 15
            },

            Brightness = 1.10f,
            Contrast = 1.30f,
            Saturation = 0.00f,
            Blur = 0.3f
        };


        // Second of the two presets without a Film, so everything it changes, including Hue -5f,
        // is a general field.
        Presets["インスタ風"] = new ImagePreset
        {
            Film = null,
            Brightness = 1.08f,
            Contrast = 1.10f,
            Saturation = 1.25f,
            Hue = -5f,
            Sharpen = 0.5f
        };

        // Hue -10f is the most negative Hue, shared with one later preset; film and general levels
        // match at Contrast 1.10 and Saturation 0.85.
        Presets["シネマ"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 0.85,
                Red = 1.05,
                Green = 1.00,
                Blue = 1.10,
                Contrast = 1.10,
                BlackLift = 5,
                Gamma = 0.95,
                Noise = 4
            },

            Brightness = 0.98f,
            Contrast = 1.10f,
            Saturation = 0.85f,
            Hue = -10f
        };

        // Blue 0.70 is the lowest channel gain of any preset.
        Presets["夕焼け"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.30,
                Red = 1.30,
                Green = 1.10,
                Blue = 0.70,
                Contrast = 1.10,
                BlackLift = 0,
                Gamma = 0.95,
                Noise = 3
            },

            Brightness = 1.05f,
            Contrast = 1.10f,
            Saturation = 1.30f
        };

        // The levels disagree here: film Contrast 1.30 against general 1.25f, and film Saturation
        // 1.30 against general 1.40f, so retuning one level alone changes how the two combine.
        Presets["アニメ"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.30,
                Red = 1.05,
                Green = 1.05,
                Blue = 1.05,
                Contrast = 1.30,
                BlackLift = 0,
                Gamma = 1.00,
                Noise = 0
            },

            Brightness = 1.05f,
            Contrast = 1.25f,
            Saturation = 1.40f,
            Sharpen = 1.0f,
            Blur = 0f
        };

        // Film Gamma 0.80 and BlackLift -10 are the lowest film gamma and lift in the table, and
        // Brightness 0.90f is the lowest general brightness.
        Presets["夜景"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.10,
                Red = 0.90,
                Green = 1.00,
                Blue = 1.20,
                Contrast = 1.20,
                BlackLift = -10,
                Gamma = 0.80,
                Noise = 6
            },

            Brightness = 0.90f,
            Contrast = 1.20f,
            Saturation = 1.20f,
            Hue = -5f,
            Sharpen = 0.5f,
            Blur = 0.2f
        };

        // Film.Saturation 0.60 is the lowest value above zero, and general Contrast 0.85f differs
        // from the film's 0.80.
        Presets["色あせフィルム"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 0.60,
                Red = 1.10,
                Green = 1.05,
                Blue = 0.85,
                Contrast = 0.80,
                BlackLift = 25,
                Gamma = 1.05,
                Noise = 8
            },

            Brightness = 1.05f,
            Contrast = 0.85f,
            Saturation = 0.60f
        };

        Presets["寒色"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 0.90,
                Red = 0.90,
                Green = 1.00,
                Blue = 1.20,
                Contrast = 1.05,
                BlackLift = 5,
                Gamma = 1.00,
                Noise = 2
            },

            Brightness = 1.00f,
            Contrast = 1.05f,
            Saturation = 0.90f,
            Hue = -10f
        };

        // Film Contrast 0.95 sits below 1 while general Contrast 1.05f sits above it, so the two
        // levels fall on opposite sides of 1.
        Presets["Kodak Gold"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.10,
                Red = 1.15,
                Green = 1.05,
                Blue = 0.85,
                Contrast = 0.95,
                BlackLift = 10,
                Gamma = 0.98,
                Noise = 6
            },

            Brightness = 1.08f,
            Contrast = 1.05f,
            Saturation = 1.15f,
            Hue = 5f,
            Sharpen = 0.3f
        };

        // General Saturation 1.50f is the highest general value in the table and exceeds this
        // preset's own film value of 1.40.
        Presets["FUJIFILM Velvia"] = new ImagePreset
        {
            Film = new FilmPreset
            {
                Saturation = 1.40,
                Red = 1.10,
                Green = 1.15,
                Blue = 1.10,
                Contrast = 1.20,
                BlackLift = 0,
                Gamma = 1.00,
                Noise = 3
            },

            Brightness = 1.02f,
            Contrast = 1.20f,
            Saturation = 1.50f,
            Sharpen = 0.7f
        };
    }

    /// <summary>
    /// Looks the name up with the dictionary's exact, case-sensitive match and returns the stored
    /// instance, or null when it is absent, with no fallback to another preset; a null name throws
    /// ArgumentNullException from TryGetValue.
    /// </summary>
    public ImagePreset? Get(string name)
    {
        return Presets.TryGetValue(name, out var preset)
            ? preset
            : null;
    }
}
