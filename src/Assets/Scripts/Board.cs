/*
 * Serializable data types that BoardSaver writes as JSON: a board's settings, one question, and
 * one duel with its list of answers.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Board
{
    public string boardName;
    public string[] categorieNames;
    public int rows;
    public int doubleForLast;
    public float strafeMultiplier;
    public bool finished;
}

[Serializable]
public class Question
{
    public string name;
    public int wert;
    public string frage;
    public string antwort;
}

[Serializable]
public class Duel
{
    public int index;
    public string name;
    public string frage;
    public List<string> antworten;
}
