/*
 * Reads and writes a board's JSON files, with one folder per board. LoadBoard or SaveBoard sets
 * currentPath, and every other method builds its paths from it, so one of those two must run
 * first.
 */
using System.IO;
using UnityEngine;

public static class BoardSaver
{
    public static string currentPath;

    public static Board LoadBoard(string _path)
    {
        // A missing Board.json gives null and leaves currentPath as it was.
        if (!File.Exists(_path + "/Board.json"))
            return null;
        currentPath = _path;
        return JsonUtility.FromJson<Board>(File.ReadAllText(_path + "/Board.json"));
    }

    public static Question LoadQuestion(string _name)
    {
        return JsonUtility.FromJson<Question>(File.ReadAllText(currentPath + "/" + _name + ".json"));
    }

    public static Duel LoadDuelFromIndex(int _index)
    {
        return LoadDuelFromPath(Directory.GetFiles(currentPath + "/Duels")[_index]);
    }

    public static Duel LoadDuelFromPath(string _path)
    {
        return JsonUtility.FromJson<Duel>(File.ReadAllText(_path));
    }

    public static void SaveBoard(Board _board)
    {
        currentPath = Application.persistentDataPath + "/Boards/" + _board.boardName;
        // CreateDirectory also creates the board folder above Duels, and it does nothing if both
        // folders already exist.
        Directory.CreateDirectory(currentPath + "/Duels");
        File.WriteAllText(currentPath + "/Board.json", JsonUtility.ToJson(_board));
    }

    public static void SaveQuestion(Question _question)
    {
        // Files are named after the name field, so a second item with the same name overwrites the
        // first.
        File.WriteAllText(currentPath + "/" + _question.name + ".json", JsonUtility.ToJson(_question));
    }

    public static void SaveDuel(Duel _duel)
    {
        File.WriteAllText(currentPath + "/Duels/" + _duel.name + ".json", JsonUtility.ToJson(_duel));
    }

    public static void DeleteDuel(Duel _duel)
    {
        File.Delete(currentPath + "/Duels/" + _duel.name + ".json");
    }
}
