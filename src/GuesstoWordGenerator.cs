/*
 * Picks the next word to guess from an SQLite word database in the app's persistent data folder.
 * For each selected category it queries one random word in the current language and mode while
 * avoiding words already returned this session. It then chooses one category's word, weighted by
 * priority, and records it in memory. MarkWordAsUsed separately flags a word in the database, so
 * later non-reuse queries skip it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Mono.Data.Sqlite;
using System.Data;
using System.IO;
using System.Text;

public class GuesstoWordGenerator
{
    /// <summary>
    /// Its Mode chooses the draw or show table; the categories themselves come from
    /// GuesstoGame.Instance.Settings.
    /// </summary>
    GuesstoGameSettings Settings;
    static System.Random rnd = new System.Random();
    /// <summary>
    /// Words returned this session, checked in memory apart from the database Used column.
    /// </summary>
    List<string> UsedWords = new List<string>();

    bool weightedWordGeneration = true;

    public GuesstoWordGenerator(GuesstoGameSettings _Settings)
    {
        Settings = _Settings;
    }

    public string GenerateWord_v2()
    {
        string word = string.Empty;
        List<GeneratedWord> generatedWords = new List<GeneratedWord>();

        //database connection
        string DatabaseURI = "Data Source =" + Application.persistentDataPath + Path.DirectorySeparatorChar + "guessto_words.db";
        // One connection and command serve every category query of this call.
        IDbConnection dbconnection = new SqliteConnection(DatabaseURI);
        dbconnection.Open();
        IDbCommand dbcommand = dbconnection.CreateCommand();

        //for each category
        for (int i = 0; i < GuesstoGame.Instance.Settings.Categories.Count; i++)
        {
            //reset used words if no unused word is found
            const int worstCaseIterations = 10;
            int tries = worstCaseIterations;
            bool internalResetExecuted = false;
            bool newWordFound = false;
            string newWord = string.Empty;

            while (tries > -1 && newWordFound.Equals(false))
            {
                newWord = GenerateWordFromCategory(GuesstoGame.Instance.Settings.Categories[i], dbcommand);

                //no new word available
                if (newWord.Equals(string.Empty))
                {
                    // An empty result means no unused row is left, so forced reuse is switched on
                    // in the user settings and this category, saved through CategoryHandler, and
                    // the query is repeated without the Used filter.
                    Debug.Log("all words used on " + GuesstoGame.Instance.Settings.Categories[i].Cname);
                    UserSettingsHandler.Instance.ForcedReuseWords = true;
                    GuesstoGame.Instance.Settings.Categories[i].ForceReuseWords = true;
                    CategoryHandler.Instance.SaveCategorySettings(GuesstoGame.Instance.Settings.Mode, GuesstoGame.Instance.Settings.Categories[i]);
                    newWord = GenerateWordFromCategory(GuesstoGame.Instance.Settings.Categories[i], dbcommand);
                }

                if (!UsedWords.Contains(newWord))
                {
                    newWordFound = true;
                }

                // On the tenth draw (tries 1) the list is cleared once and the counter restored;
                // with the list empty, the eleventh draw is always accepted, so a category takes
                // at most 11 draws.
                if (tries.Equals(1) && !internalResetExecuted)
                {
                    UsedWords.Clear();
                    tries = worstCaseIterations;
                    internalResetExecuted = true;
                }

                tries--;

            }


            generatedWords.Add(new GeneratedWord(newWord, GuesstoGame.Instance.Settings.Categories[i].Priority));

        }

        //close database connection
        dbcommand.Dispose();
        dbcommand = null;
        dbconnection.Close();
        dbconnection = null;

        if (weightedWordGeneration)
        {
            int sumOfPriorities = 0;
            int index = 0;
            int tmpSum = 0;

            //incorporate user input from customization into word generation -> weight each category by its priority
            //generate weight

            for (int i = 0; i < generatedWords.Count; i++)
            {
                sumOfPriorities += generatedWords[i].Priority;
            }

            // The draw runs from 0 to sumOfPriorities inclusive, and the first category whose
            // running sum reaches it wins. With priorities 2, 0 and 3, draws 0 to 2 pick the first
            // category and 3 to 5 the third; with all priorities 0, the first category wins.
            int randNumber = rnd.Next(0, sumOfPriorities + 1);

            index = 0;

            while (index < generatedWords.Count)
            {
                tmpSum += generatedWords[index].Priority;
                if (tmpSum >= randNumber)
                {
                    break;
                }
                index++;
            }

            // Only the chosen word joins UsedWords; the other candidates can come up again.
            word = generatedWords[index].Word;
            UsedWords.Add(word);
        }
        else
        {
            int index = rnd.Next(generatedWords.Count);
            word = generatedWords[index].Word;
            UsedWords.Add(word);
        }


        return word;
    }

    /// <summary>
    /// Matches the category in any of three category columns and returns the empty string when no
    /// row matches.
    /// </summary>
    string GenerateWordFromCategory(Category category, IDbCommand dbcommand)
    {
        string generatedword = string.Empty;

        //Generate
        var sqlQuery = new StringBuilder();
        sqlQuery.Append("SELECT Word_");
        // Language and mode are spliced into the column and table names, since SQL identifiers
        // cannot be bound parameters.
        sqlQuery.Append(UserSettingsHandler.Instance.Language.ToUpper());
        sqlQuery.Append(" FROM tbl_words_");

        if (Settings.Mode.Equals(GuesstoGameSettings.GameMode.Draw))
        {
            sqlQuery.Append("draw");
        }
        else
        {
            sqlQuery.Append("show");
        }

        sqlQuery.Append(" WHERE (Category_1=@category");
        sqlQuery.Append(" OR Category_2=@category");
        sqlQuery.Append(" OR Category_3=@category");

        // With reuse allowed, any non-null word may return; otherwise only rows whose Used is
        // 'False', the text MarkWordAsUsed overwrites with 'True'.
        if (category.ReuseWords.Equals(true) || category.ForceReuseWords.Equals(true)) //reuse all
        {
            sqlQuery.Append(") AND (Word_");
            sqlQuery.Append(UserSettingsHandler.Instance.Language.ToUpper());
            sqlQuery.Append(" IS NOT NULL) ORDER BY RANDOM() LIMIT 1;");
        }
        else //reuse only unused
        {
            sqlQuery.Append(") AND (Word_");
            sqlQuery.Append(UserSettingsHandler.Instance.Language.ToUpper());
            sqlQuery.Append(" IS NOT NULL AND Used='False') ORDER BY RANDOM() LIMIT 1;");
        }


        dbcommand.CommandText = sqlQuery.ToString();
        // The command is shared across categories, so the previous parameter is removed first.
        dbcommand.Parameters.Clear();
        IDbDataParameter categoryParameter = dbcommand.CreateParameter();
        categoryParameter.ParameterName = "@category";
        categoryParameter.Value = category.Cname ?? string.Empty;
        dbcommand.Parameters.Add(categoryParameter);
        IDataReader dbReader = dbcommand.ExecuteReader();

        while (dbReader.Read())
        {
            generatedword = dbReader.GetString(0);
        }

        dbReader.Close();
        dbReader = null;

        return generatedword;
    }


    /// <summary>
    /// Opens its own connection and sets Used='True' on every row of the current mode's table whose
    /// current-language word equals the given one; null is treated as the empty string.
    /// </summary>
    public void MarkWordAsUsed(string word)
    {
        //database connection
        string wordsdatabase = "URI=file:" + Application.persistentDataPath + Path.DirectorySeparatorChar + "guessto_words.db";
        IDbConnection dbconnection = new SqliteConnection(wordsdatabase);
        dbconnection.Open();

        //Update
        var sqlQuery = new StringBuilder();
        sqlQuery.Append("UPDATE tbl_words_");
        if (Settings.Mode.Equals(GuesstoGameSettings.GameMode.Draw))
        {
            sqlQuery.Append("draw");
        }
        else
        {
            sqlQuery.Append("show");
        }

        sqlQuery.Append(" SET Used='True' WHERE Word_");
        sqlQuery.Append(UserSettingsHandler.Instance.Language.ToUpper());
        sqlQuery.Append("=@word;");

        IDbCommand sqlCommandUPDATE = dbconnection.CreateCommand();
        sqlCommandUPDATE.CommandText = sqlQuery.ToString();
        IDbDataParameter wordParameter = sqlCommandUPDATE.CreateParameter();
        wordParameter.ParameterName = "@word";
        wordParameter.Value = word ?? string.Empty;
        sqlCommandUPDATE.Parameters.Add(wordParameter);
        sqlCommandUPDATE.ExecuteNonQuery();

        //close Database connection
        sqlCommandUPDATE.Dispose();
        sqlCommandUPDATE = null;
        dbconnection.Close();
        dbconnection = null;
    }

    /// <summary>
    /// Clears only the in-memory list; the database Used flags stay set.
    /// </summary>
    public void ResetInternalUsedWords()
    {
        UsedWords.Clear();
    }
}
