/// <summary>
/// Pairs a word with an integer priority, both set by the constructor.
/// </summary>
public class GeneratedWord {

    public string Word = string.Empty;
    public int Priority;

    public GeneratedWord(string _word, int _priority)
    {
        Word = _word;
        Priority = _priority;
    }

}
