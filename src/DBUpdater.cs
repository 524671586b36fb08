/*
 * Makes sure the persistent data folder holds the current word database before the game uses it.
 * On start a coroutine checks the file and the version stored in PlayerPrefs. A missing file is
 * copied from streaming assets and a current one is left alone. An outdated file has its used
 * words read out, is deleted and replaced, and then has those words marked used again. Each path
 * ends by setting the splash screen's ready_database flag, and GetWordCountForCategory serves
 * callers that supply their own open connection.
 */
using System.IO;
using System.Text;
using UnityEngine;
using System.Data;
using Mono.Data.Sqlite;
using System.Collections;
using System.Collections.Generic;

public class DBUpdater : MonoBehaviour {

    public SplashScreenHandler UI_SplashScreenHandler;
    /// <summary>
    /// Compared with the PlayerPrefs entry Word Database Version; changing this value makes every
    /// existing install replace its database on the next start.
    /// </summary>
    private const string Database_Version = "1.4d";
    
	private void Start () {
        StartCoroutine(LoadDataBase());
	}

    IEnumerator LoadDataBase()
    {
        if (File.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + "guessto_words.db"))
        {
            // The version matches, so the existing file and its used-word marks are kept as they
            // are.
            if (PlayerPrefs.GetString("Word Database Version").Equals(Database_Version))
            {
                UI_SplashScreenHandler.ready_database = true;
                yield break;
            }

            // Used words live only in the old file, so they must be read before deletion; each
            // table is read only if that file contains it.
            List<string> oldUsedWordsShow = new List<string>();
            List<string> oldUsedWordsDraw = new List<string>();
            if (table_exists("show"))
            {
                oldUsedWordsShow = GetAllUsedWords("show");
            }
            if (table_exists("draw"))
            {
                oldUsedWordsDraw = GetAllUsedWords("draw");
            }

            try
            {
                File.Delete(Application.persistentDataPath + Path.DirectorySeparatorChar + "guessto_words.db");
            }
            catch (IOException)
            {
                // If the old file cannot be deleted, the update is abandoned and the old database
                // stays in use, but startup still continues.
                UI_SplashScreenHandler.ready_database = true;
                Debug.LogError("Error removing old database;skip copy new words");
                yield break;
            }

            // Waits for the copy to finish before the file is reopened to restore used words.
            yield return StartCoroutine(CopyNewDataBase());

            if (oldUsedWordsShow.Count >= 1)
            {
                RewiteUsedWords(oldUsedWordsShow, "show");
            }
            if (oldUsedWordsDraw.Count >= 1)
            {
                RewiteUsedWords(oldUsedWordsDraw, "draw");
            }
            UI_SplashScreenHandler.ready_database = true;
        }
        else
        {
            yield return StartCoroutine(CopyNewDataBase());
            UI_SplashScreenHandler.ready_database = true;
        }
    }

    /// <summary>
    /// On Android the streaming assets folder sits inside the application package and cannot be
    /// read with File APIs, so the file is fetched through WWW and written out; elsewhere File.Copy
    /// is enough. The version is recorded only after the copy completes.
    /// </summary>
    IEnumerator CopyNewDataBase()
    {
        string targetPath = Application.persistentDataPath + Path.DirectorySeparatorChar;
        if (Application.platform == RuntimePlatform.Android)
        {
            string oriPath = Path.Combine(Application.streamingAssetsPath, "guessto_words.db");
            WWW www = new WWW(oriPath);
            yield return www;
            File.WriteAllBytes(Path.Combine(targetPath, "guessto_words.db"), www.bytes);
        }
        else
        {
            string oriPath = Path.Combine(Application.streamingAssetsPath, "guessto_words.db");
            File.Copy(oriPath, targetPath + "guessto_words.db");
        }
        PlayerPrefs.SetString("Word Database Version", Database_Version);
    }

    private List<string> GetAllUsedWords(string mode)
    {
        List<string> usedWords = new List<string>();
        string connectionString = "URI=file:" + Application.persistentDataPath + Path.DirectorySeparatorChar + "guessto_words.db";
        IDbConnection dbcon = new SqliteConnection(connectionString);
        dbcon.Open();

        IDbCommand dbcmd = dbcon.CreateCommand();
        StringBuilder queryBuilder = new StringBuilder();
        // Words are matched across database versions by their Word_DE value; mode is always show
        // or draw here and completes the table name.
        queryBuilder.Append("SELECT Word_DE FROM tbl_words_");
        queryBuilder.Append(mode);
        queryBuilder.Append(" WHERE Used='True'");
        dbcmd.CommandText = queryBuilder.ToString();

        IDataReader reader = dbcmd.ExecuteReader();
        while (reader.Read())
        {
            usedWords.Add(reader.GetString(0));
        }
        reader.Close();
        reader = null;

        dbcmd.Dispose();
        dbcmd = null;

        dbcon.Close();
        dbcon = null;

        return usedWords;
    }

    private void RewiteUsedWords(List<string> UsedDEWords, string mode)
    {
        string connectionString = "URI=file:" + Application.persistentDataPath + Path.DirectorySeparatorChar + "guessto_words.db";
        IDbConnection dbcon = new SqliteConnection(connectionString);
        dbcon.Open();

        // All updates run in one transaction through one prepared command whose parameter value
        // changes per word; a word missing from the new table simply updates no rows.
        IDbTransaction transaction = dbcon.BeginTransaction();
        IDbCommand dbcmd = dbcon.CreateCommand();
        dbcmd.Transaction = transaction;
        StringBuilder queryBuilder = new StringBuilder();
        queryBuilder.Append("UPDATE tbl_words_");
        queryBuilder.Append(mode);
        queryBuilder.Append(" SET Used='True' WHERE Word_DE = @word;");
        dbcmd.CommandText = queryBuilder.ToString();

        IDbDataParameter wordParam = dbcmd.CreateParameter();
        wordParam.ParameterName = "@word";
        dbcmd.Parameters.Add(wordParam);

        for (int i = 0; i < UsedDEWords.Count; i++)
        {
            wordParam.Value = UsedDEWords[i];
            dbcmd.ExecuteNonQuery();
        }
        transaction.Commit();

        dbcmd.Dispose();
        dbcmd = null;

        dbcon.Close();
        dbcon = null;
    }

    private bool table_exists(string mode)
    {
        bool exists = false;
        string connectionString = "URI=file:" + Application.persistentDataPath + Path.DirectorySeparatorChar + "guessto_words.db";
        IDbConnection dbcon = new SqliteConnection(connectionString);
        dbcon.Open();

        IDbCommand dbcmd = dbcon.CreateCommand();
        // Looks the table up in sqlite_master, and any returned row means it exists.
        dbcmd.CommandText = "SELECT name FROM sqlite_master WHERE type='table' AND name=@tableName;";

        IDbDataParameter tableParam = dbcmd.CreateParameter();
        tableParam.ParameterName = "@tableName";
        tableParam.Value = "tbl_words_" + mode;
        dbcmd.Parameters.Add(tableParam);

        IDataReader reader = dbcmd.ExecuteReader();
        while (reader.Read())
        {
            exists = true;
            break;
        }
        reader.Close();
        reader = null;

        dbcmd.Dispose();
        dbcmd = null;

        dbcon.Close();
        dbcon = null;

        return exists;
    }

    /// <summary>
    /// Works on the caller's open connection and leaves it open for the caller to close. A word is
    /// counted once if any of its three category columns equals the name, and the result is 0 if no
    /// row is read.
    /// </summary>
    public int GetWordCountForCategory(IDbConnection dbconn, string mode, string categoryName)
    {
        IDbCommand dbcmd = dbconn.CreateCommand();
        int wordCount = 0;
        StringBuilder queryBuilder = new StringBuilder();
        queryBuilder.Append("SELECT COUNT(*) FROM tbl_words_");
        queryBuilder.Append(mode);
        queryBuilder.Append(" WHERE (Category_1=@category");
        queryBuilder.Append(" OR Category_2=@category");
        queryBuilder.Append(" OR Category_3=@category);");
        dbcmd.CommandText = queryBuilder.ToString();

        IDbDataParameter categoryParam = dbcmd.CreateParameter();
        categoryParam.ParameterName = "@category";
        categoryParam.Value = categoryName;
        dbcmd.Parameters.Add(categoryParam);

        IDataReader reader = dbcmd.ExecuteReader();
        
        while (reader.Read())
        {
            wordCount = reader.GetInt32(0);
            break;
        }
        reader.Close();
        reader.Dispose();
        reader = null;

        dbcmd.Dispose();
        dbcmd = null;

        return wordCount;
    }

}
