/*
 * One rate row showing the count, rarity grade and rate.
 */
using UnityEngine;

public class GashapongRateItem : MonoBehaviour
{
  public UILabel countLabel_;
  public UILabel probablityLabel_;
  public RareGradeObject rare_;

  // Use this for initialization
  void Start ()
  {
  }

  public void InitItem( APIGashaponProbabilityRes.Field item )
  {
    countLabel_.text = item.count.ToString();
    // Two decimal places, so a rate of 1.5 shows as 1.50%.
    probablityLabel_.text = string.Format( "{0:N2}%" , item.rate );
    rare_.InitGrade( item.rarity );
  }

}
