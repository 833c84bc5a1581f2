/*
 * Holds a friend's name, fixed at construction, and a settable score that starts at 0 unless one
 * is given.
 */
using UnityEngine;

public class Friend
{
    private string _name;
    private int _score;

    public Friend(string name)
    {
		_name = name;
    }

	public Friend(string name, int score)
		: this(name)
    {
        _score = score;
    }

    public string Name { get { return _name; } }
    public int Score { get { return _score; } set { _score = value; } }
}
