/*
 * Plain holder for a friend's name, gear score list and farthest tower positions.
 */
using System.Collections;

public class FriendData
{
    public string friendName;
    public int towerFarsetPositionForSelectedTower;
    public ArrayList GSList = new ArrayList();
    public Hashtable towerFarestPosition = new Hashtable();
}
