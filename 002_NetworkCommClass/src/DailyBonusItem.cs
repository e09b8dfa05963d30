/*
 * Plain data holder for one bonus entry: an item type string, an id and a count.
 */
using UnityEngine;

public class DailyBonusItem{
    public string itemType_;
    public int id_;
    public int count_;

}
