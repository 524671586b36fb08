/// <summary>
/// Holds one word category's name and its selection options: ReuseWords or ForceReuseWords lets
/// GuesstoWordGenerator draw words already flagged as used, and Priority is the category's weight
/// when one generated word is picked among categories. New categories start with both flags false
/// and priority 0.
/// </summary>
public class Category
{
    private string cname = string.Empty;
    private bool forceReuseWords;
    private bool reuseWords;
    private int priority;

    public Category(string _cname)
    {
        cname = _cname;
        ReuseWords = false;
        ForceReuseWords = false;
        Priority = 0;
    }

    public string Cname
    {
        get
        {
            return cname;
        }
        set
        {
            cname = value;
        }
    }

    public bool ForceReuseWords
    {
        get
        {
            return forceReuseWords;
        }
        set
        {
            forceReuseWords = value;
        }
    }

    public bool ReuseWords
    {
        get
        {
            return reuseWords;
        }
        set
        {
            reuseWords = value;
        }
    }

    public int Priority
    {
        get
        {
            return priority;
        }
        set
        {
            priority = value;
        }
    }
}
