/*
 * Holds the tallies for one enemy ID and writes them as an Enemy element under the given XML root.
 * It writes the total, loot, money and vanity counts and the per-rarity normal and stone counts,
 * then each of those divided by the enemy count to four decimals.
 */
using System.Xml;

public class EnemySummary
{
    public string enemyId;
    public int count = 0;
    public int lootTotalCount = 0;
    public int moneyCount = 0;
    public int vanityCount = 0;
    /// <summary>
    /// Indexed by int rarity from white up to max, so every rarity below max must be under 5.
    /// </summary>
    public int[] normalCount = new int[5];
    public int[] stoneCount = new int[5];

    public void ToXml(XmlDocument doc, XmlElement root)
    {
        XmlElement ele = doc.CreateElement("Enemy");
        ele.SetAttribute("id", this.enemyId);
        ele.SetAttribute("EnemyCount", this.count.ToString());
        ele.SetAttribute("LootCount", this.lootTotalCount.ToString());
        ele.SetAttribute("moneyCount", this.moneyCount.ToString());
        ele.SetAttribute("vanityCount", this.vanityCount.ToString());

        for (EnumRareLevel rareLevel = EnumRareLevel.white; rareLevel < EnumRareLevel.MAX; rareLevel++)
        {
            ele.SetAttribute(rareLevel.ToString() + "_n", this.normalCount[(int)rareLevel].ToString());
        }
        for (EnumRareLevel rareLevel = EnumRareLevel.white; rareLevel < EnumRareLevel.MAX; rareLevel++)
        {
            ele.SetAttribute(rareLevel.ToString() + "_s", this.stoneCount[(int)rareLevel].ToString());
        }
        // A count of 0 is treated as 1, so the rates then equal the raw totals; for example,
        // moneyCount 3 over count 4 gives 0.7500.
        int c = (this.count == 0) ? 1 : this.count;
        ele.SetAttribute("moneyCount_p", (this.moneyCount * 1.0f / c).ToString("f4"));
        ele.SetAttribute("vanityCount_p", (this.vanityCount * 1.0f / c).ToString("f4"));
        for (EnumRareLevel rareLevel = EnumRareLevel.white; rareLevel < EnumRareLevel.MAX; rareLevel++)
        {
            ele.SetAttribute(rareLevel.ToString() + "_np", ((this.normalCount[(int)rareLevel] * 1.0f) / c).ToString("f4"));
        }
        for (EnumRareLevel rareLevel = EnumRareLevel.white; rareLevel < EnumRareLevel.MAX; rareLevel++)
        {
            ele.SetAttribute(rareLevel.ToString() + "_sp", ((this.stoneCount[(int)rareLevel] * 1.0f) / c).ToString("f4"));
        }

        root.AppendChild(ele);
    }
}
