/*
 * Keeps a tile's animator and label in step with the tile's count. It subscribes to the board's
 * reset event in Start and unsubscribes in OnDestroy. A reset clears the count and runs
 * UpdateTileCount, which writes the count to the animator's "Count" parameter and picks the flip
 * clip: 0 turns the tile white, 1 turns it black, and any other count plays the black flip.
 */
using DG.Tweening;
using UnityEngine;

public class RevealTileContents : MonoBehaviour {

    public Letter details;
    public GameObject text;
    public Animator anim;
    public StaticTile tile;
    // Start is called before the first frame update
    void Start() {
        BoardManager.Instance.onGameReset += OnGameReset;
    }

    private void OnDestroy() {
        BoardManager.Instance.onGameReset -= OnGameReset;
    }

    private void OnGameReset() {
        tile.ResetCount();
        UpdateTileCount();
    }

    void RevealContent() {
        if (details.draggable == false) {
            text.SetActive(true);
        }
    }

    /// <summary>
    /// Returns early when the animator already holds this count, so repeated calls don't replay a
    /// clip; passing false sets the parameter without animating.
    /// </summary>
    public void UpdateTileCount(bool update = true) {
        if (anim.GetInteger("Count") == tile.count)
            return;
        anim.SetInteger("Count", tile.count);
        if (update) {
            TurnTileOver(tile.count == 1);
        }
    }

    void FadeToBlackBackground() {
        // Only fades while the background is still partly transparent, tweening its color to
        // opaque white over 0.1 seconds.
        if (tile.background.color.a < 1)
            DOTween.To(() => tile.background.color, x => tile.background.color = x, Color.white, 0.1f);
    }
    public void ShowBlackBackground() {
        if (tile.count > 0) {
            Invoke("FadeToBlackBackground", 0.3f);
            this.anim.Play("WhiteToBlack", 0, 0f);
        }
    }
    public void UpdateTileText() {
        // A positive count shows as the number, otherwise the tile's letter is shown.
        tile.label.text = (tile.count > 0) ? tile.count.ToString() : tile.letter.ToString();
    }
    
    void TurnTileOver(bool whitetoblack = false) {
        if (tile.count > 0) {
            if (whitetoblack) {
                anim.Play("WhiteToBlack", 0, 0f);
            } else {
                anim.Play("BlackTileFlip", 0, 0f);
            }
        } else {
            anim.Play("BlackToWhite", 0, 0f);
        }
    }

}
