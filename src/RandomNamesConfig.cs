using UnityEngine;
using System.Text;

public class RandomNamesConfig : ScriptableObject {
    [SerializeField]
    private string[] chineseFamilyNameList;
    [SerializeField]
    private string[] chineseNameList;
    [SerializeField]
    private string[] japaneseFamilyNameList;
    [SerializeField]
    private string[] japaneseNameList;

    public string GetRandomName() {
        // The integer overload of Random.Range excludes its maximum, so this picks 0 or 1 with
        // equal odds.
        int countryId = Random.Range(0, 2);
        int familyIndex = 0;
        int nameIndex = 0;
        StringBuilder strBuilder = new StringBuilder();
        if (countryId == 0) {
            // With 3 family names and 5 given names, this branch yields 15 combinations. An empty
            // list gives Range(0, 0) = 0, and indexing the empty array then throws.
            familyIndex = Random.Range(0, chineseFamilyNameList.Length);
            nameIndex = Random.Range(0, chineseNameList.Length);
            // The two parts are joined with no separator.
            strBuilder.Append(chineseFamilyNameList[familyIndex]).Append(chineseNameList[nameIndex]);
        } else if (countryId == 1) {
            familyIndex = Random.Range(0, japaneseFamilyNameList.Length);
            nameIndex = Random.Range(0, japaneseNameList.Length);
            strBuilder.Append(japaneseFamilyNameList[familyIndex]).Append(japaneseNameList[nameIndex]);
        }

        return strBuilder.ToString();
    }
}
