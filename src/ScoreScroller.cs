/*
 * Builds a leaderboard list under ContentParent. GetAmazonScores clears the old rows, asks the
 * manager singleton for one level's scores and waits for its OnDataReceived event. The handler
 * turns each entry that has both a name and an ID into a prefab row, then raises
 * OnScoreDataReceived for listeners. Rows are tracked in scoreItems so that the next request can
 * destroy them. TestScroller fills the same list with placeholder rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ScoreScroller : MonoBehaviour
{
	public GameObject scoreItemPrefab;

	public Transform ContentParent;

    private List<ScoreData> scoreDataCollection;

    private List<GameObject> scoreItems;

    public int count = 10;
    
    public delegate void ScoreDataReceived();
    public event ScoreDataReceived OnScoreDataReceived;

	// Use this for initialization
	void Start ()
	{
    }
    
    public void GetAmazonScores(string levelID)
    {
        Debug.Log("LOADING SCORES for " + levelID);

        // Old rows are removed before the request, so the list stays empty while the new data is
        // on its way.
        DestroyItems();

        AmazonDynamoManager.Instance.FindScoresForLevel(levelID);
        // Subscribing after the request means the handler only sees data raised once
        // FindScoresForLevel has returned. The handler is subscribed at most once, so a delivery
        // builds one list, and the handler then unsubscribes.
        AmazonDynamoManager.Instance.OnDataReceived -= OnDataAmazonReceived;
        AmazonDynamoManager.Instance.OnDataReceived += OnDataAmazonReceived;
    }

    private void DestroyItems()
    {
        if(scoreItems == null)
        {
            return;
        }

        for(int i = 0; i < scoreItems.Count; i++)
        {
            Destroy(scoreItems[i]);
        }

        // Nulling the list makes a second call with no rows in between return at once, instead of
        // destroying objects that are already gone.
        scoreItems = null;
    }

    public void OnDataAmazonReceived(List<ScoreData> data)
    {
        CreateScores(data);
        // Unsubscribing after the rows are built means a later event from the manager adds no rows
        // until GetAmazonScores subscribes again.
        AmazonDynamoManager.Instance.OnDataReceived -= OnDataAmazonReceived;

        if(OnScoreDataReceived != null)
        {
            OnScoreDataReceived();
        }
    }

    public void TestScroller()
    {
        int count = 10;
        scoreItems = new List<GameObject>();
        for(int i = 0; i < count; i++)
        {
            GameObject scoreItem = Instantiate(scoreItemPrefab, Vector3.zero, Quaternion.identity);
            scoreItem.transform.parent = ContentParent;
            scoreItems.Add(scoreItem);

            ScoreItem newItem = scoreItem.GetComponent<ScoreItem>();
            newItem.textRank.text = (i+1).ToString();
            newItem.textName.text = "TEST N.";
            // Random.value lies in 0 to 1, so the shown score is a rounded whole number from 0 to
            // 10,000, with group separators.
            newItem.textScore.text = string.Format("{0:n0}", Mathf.Round(UnityEngine.Random.value * 10000));
            if(i == 0)
            {
                newItem.badgeFirst.SetActive(true);
            }
            if(i == 1)
            {
                newItem.badgeSecond.SetActive(true);
            }
            if(i == 2)
            {
                newItem.badgeThird.SetActive(true);
            }

            newItem.LoadAvatar(GetFacebookImageFromId("100000000000001"));
        }
    }

    public void CreateScores(List<ScoreData> data)
    {
        scoreItems = new List<GameObject>();
        // Rank counts only the rows actually built, so skipped entries leave no gap: if the entry
        // at index 1 has no name, the entry at index 2 is shown with rank 2.
        int rank = 1;
        for(int i = 0; i < data.Count; i++)
        {
            if(data[i].Name == null)continue;
            if(data[i].FacebookID == null)continue;

            GameObject scoreItem = Instantiate(scoreItemPrefab, Vector3.zero, Quaternion.identity);
            scoreItem.transform.parent = ContentParent;
            // Assigning transform.parent keeps the world scale, so the local scale is reset to
            // make rows match under a scaled parent.
            scoreItem.transform.localScale = Vector3.one;
            scoreItems.Add(scoreItem);

            ScoreItem newItem = scoreItem.GetComponent<ScoreItem>();
            newItem.textRank.text = rank.ToString();
            newItem.textName.text = FormatName(data[i].Name);
            newItem.textScore.text = string.Format("{0:n0}", data[i].Score);
            if(rank == 1)
            {
                newItem.badgeFirst.SetActive(true);
            }
            if(rank == 2)
            {
                newItem.badgeSecond.SetActive(true);
            }
            if(rank == 3)
            {
                newItem.badgeThird.SetActive(true);
            }

            newItem.LoadAvatar(GetFacebookImageFromId(data[i].FacebookID));

            rank++;
        }
    }

    public string FormatName(string name)
    {
        string formattedName = string.Empty;
        // For "Jane Ann Doe" the last word becomes its first letter, giving "Jane Ann D " with a
        // trailing space. A single word, or a name of only spaces, is returned unchanged.
        string[] words = name.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if(words.Length > 1)
        {
            words[words.Length - 1] = words[words.Length - 1][0].ToString();
            for(int i = 0; i < words.Length; i++)
            {
                formattedName += words[i] + " ";
            }
        }
        else
        {
            formattedName = name;
        }
        return formattedName;
    }

    public string GetFacebookImageFromId(string id)
    {
        // The id is joined into the picture address as it is, with no escaping.
        return "https://graph.facebook.com/" + id + "/picture?type=square";
    }
}
