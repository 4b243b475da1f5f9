/*
 * Runs the coin reward panel. RevealBackground fades and scales in the background, then Sheen
 * starts the coin counter and the sheen strips and schedules onDoneRevealing. ShowCoinCounter
 * records the starting currency; the tally tweens coins_to_add down to zero while UpdateCoinText
 * moves each drop into current_value and the text. CoinShower flies one sprite per coin to the
 * wallet and then saves FinalTotal. DoubleCoins sets owed_double and tallies again with the
 * shower; SkipToTheEnd and the skipping_animations flag jump to the finished layout.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class RewardVideoUI : MonoBehaviour
{
    /// <summary>
    /// Raised by _triggerCompletionEvent at most once per reveal; already_run blocks repeat calls
    /// until Reset clears it.
    /// </summary>
    public Action onDoneRevealing;

    public Image background;
    public Image[] left_moving;
    public Image[] right_moving;
    public TextMeshProUGUI coins_value_text;
    public Transform coin_sprite_prefab;
    public Transform currency_symbol;
    public Transform button_obj;
    public RectTransform rect_transform;
    public Button double_it_button;
    public Bedazzle coins_dazzle;

    private Tween slam_down_tween;
    private Tween coins_tally_tween;
    /// <summary>
    /// Set when onDoneRevealing fires, and used by SkipToTheEnd to tell whether Sheen has run yet.
    /// </summary>
    private bool already_run;
    /// <summary>
    /// Set by UpdateCoinText when its count reaches zero; JustAddTheCoins waits on it.
    /// </summary>
    private bool coins_awarded;

    /// <summary>
    /// Set by DoubleCoins and cleared by ShowCoinCounter; it doubles the coins in FinalTotal and
    /// CoinShower.
    /// </summary>
    private bool owed_double;
    /// <summary>
    /// Counts coin sprites that have reached the wallet, so each landing can report a running
    /// total.
    /// </summary>
    private int coins_landed;

    private int current_value;
    private int starting_value;
    /// <summary>
    /// Example: starting_value 100 and 25 coins earned gives 125, or 150 once owed_double is set.
    /// </summary>
    private int FinalTotal {
        get {
            return starting_value + Scoring.Instance.coins_earned * (owed_double ? 2 : 1);
        }
    }

    public float sheen_gap = 0.1f;
    public float sheen_duration = 0.5f;
    public float appear_duration = 0.5f;
    public float coins_tally_duration = 0.5f;
    public float coins_adding_delay = 0.05f;
    public float coins_adding_speed = 2f;

    Tween background_scale_tween;
    Tween background_fade_tween;
    Tween double_it_tween;
    Coroutine play_sounds_co;
    public bool AdIsAvailable {
        get {
            return true;
        }
    }

    /// <summary>
    /// Puts both buttons and the dazzle on this panel's local y, so they line up with the panel
    /// wherever it sits.
    /// </summary>
    public void AlignChildren() {
        this.double_it_button.transform.localPosition =
            this.double_it_button.transform.localPosition.SetY(this.transform.localPosition.y);
        this.button_obj.localPosition = this.button_obj.localPosition.SetY(this.transform.localPosition.y);
        this.coins_dazzle.transform.localPosition =
            this.coins_dazzle.transform.localPosition.SetY(this.transform.localPosition.y);
    }
    /// <summary>
    /// Returns the panel to its hidden start: background transparent and collapsed to zero height,
    /// sheen strips back at the origin, buttons off and scaled to 1.2 so they can shrink in.
    /// Clearing both flags lets the next reveal fire onDoneRevealing again.
    /// </summary>
    public void Reset() {
        Color transparent = new Color(1, 1, 1, 0);
        coins_value_text.text = "0";
        background.color = transparent;
        background.transform.localScale = new Vector3(1, 0, 1);
        foreach (Image img in left_moving) {
            img.color = transparent;
            img.transform.localPosition = Vector3.zero;
        }
        foreach (Image img in right_moving) {
            img.color = transparent;
            img.transform.localPosition = Vector3.zero;
        }
        button_obj.localScale = Vector3.one * 1.2f;
        button_obj.gameObject.SetActive(false);
        button_obj.localPosition = new Vector3(0, this.transform.localPosition.y);
        double_it_button.gameObject.SetActive(false);
        double_it_button.transform.localScale = Vector3.one * 1.2f;
        already_run = coins_awarded = false;
    }

    /// <summary>
    /// Kills the running tweens and the coin sound coroutine, then snaps the background to full
    /// alpha and scale as the tweens would have left it.
    /// </summary>
    public void SkipToTheEnd() {
        if (background_fade_tween != null) {
            background_fade_tween.Kill();
        }
        background_fade_tween = null;

        if (background_scale_tween != null) {
            background_scale_tween.Kill();
        }
        background_scale_tween = null;

        if (double_it_tween != null) {
            double_it_tween.Kill();
        }
        double_it_tween = null;

        if (play_sounds_co != null) {
            StopCoroutine(play_sounds_co);
        }

        background.color = background.color.SetAlpha(1);
        background.transform.localScale = Vector3.one;
        AudioManager.StopAudio(eAudioTypes.FXLooping);

        button_obj.localPosition = new Vector3(0, button_obj.localPosition.y);
        // If completion has not fired yet, Sheen runs so the counter and the scheduled completion
        // still happen.
        if (already_run == false) {
            Sheen();
        } else {
            this._triggerCompletionEvent();
        }
    }

    public void RevealBackground() {
        if (VictoryReveal.Instance.skipping_animations) {
            this.SkipToTheEnd();
        } else {
            // Sheen runs from the fade's OnComplete, so the counter starts only after the
            // background is fully shown.
            background_fade_tween = background.DOFade(1, appear_duration).SetEase(Ease.Linear).OnComplete(() => {
                Sheen();
            });
            background_scale_tween = background.transform.DOScale(1, appear_duration).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// On the first run it schedules completion after appear_duration, doubled when an ad is
    /// available (0.5 becomes 1.0 seconds). It also starts one left and one right sheen per left
    /// strip, each delayed by i * sheen_gap (0, 0.1, 0.2 seconds). right_moving must be at least as
    /// long as left_moving.
    /// </summary>
    public void Sheen() {
        if (AdIsAvailable) {
            ShowCoinCounter();
        }
        int i = 0;

        if (already_run == false) {
            Invoke("_triggerCompletionEvent", appear_duration * (AdIsAvailable ? 2 : 1));
            for (int s = 0; s < left_moving.Length; s++) {
                StartCoroutine(AnimateSheen(left_moving[i], i * sheen_gap, -1));
                StartCoroutine(AnimateSheen(right_moving[i], i * sheen_gap, 1));
                i++;
            }
        }
    }


    private void _triggerCompletionEvent() {
        // The already_run check keeps the callback to one call per Reset, even when both the
        // Invoke and SkipToTheEnd reach here.
        if (onDoneRevealing != null && already_run == false) {
            already_run = true;
            onDoneRevealing();
        }
    }

    /// <summary>
    /// After the delay the strip becomes opaque white and slides 300 units left or right, following
    /// the sign of direction.
    /// </summary>
    IEnumerator AnimateSheen(Image img, float delay, float direction) {
        yield return new WaitForSeconds(delay);
        img.color = Color.white;
        img.transform.DOLocalMoveX(300 * direction, sheen_duration);
    }

    public void ShowCoinCounter() {
        owed_double = false;
        starting_value = Globals.currency;
        button_obj.gameObject.SetActive(true);

        // Animated path: the counter sound plays, and the button shrinks from 1.2 to 1 over twice
        // appear_duration before the tally begins from zero.
        if (!VictoryReveal.Instance.skipping_animations) {
            AudioManager.PlayAudio(eAudioTypes.FX4, AudioManager.Instance.clips.level_complete_coin_counter, Constants.sound_volume, true, false, true);
            button_obj.DOScale(1, appear_duration * 2).OnComplete(() => {
                coins_landed = current_value = 0;
                ShowDoubleItButton();
            });
        } else {
            button_obj.localScale = Vector3.one;
            coins_landed = 0;
            // The counter starts at the earned coins, so a double counts on from there.
            current_value = Scoring.Instance.coins_earned;
            coins_value_text.text = current_value.AsCurrency();
            if (AdIsAvailable) {
                // Skip path: the button shifts 90 units left to make room for the double button,
                // which appears at once with the dazzle.
                button_obj.localPosition -= new Vector3(90, 0);
                double_it_button.gameObject.SetActive(true);
                double_it_button.transform.localScale = Vector3.one;
                coins_dazzle.Activate();
            }
        }
    }

    /// <summary>
    /// Without an ad the coins are tallied with the shower. With an ad only the text counts up
    /// here, and the dazzle and double button follow. The loop sound runs in both cases.
    /// </summary>
    public void ShowDoubleItButton() {
        if (AdIsAvailable == false) {
            TallyCoins();
        } else {
            StartCoroutine(JustAddTheCoins());
        }

        play_sounds_co = StartCoroutine(PlayCoinsSound());
    }

    IEnumerator PlayCoinsSound() {
        AudioManager.PlayAudio(eAudioTypes.FXLooping, AudioManager.Instance.clips.level_complete_coin_loop, Constants.sound_volume);
        // The loop sound stops 0.15 seconds after coins_to_add reaches zero.
        yield return new WaitUntil(() => { return 0 == coins_to_add; });
        yield return new WaitForSeconds(0.15f);
        AudioManager.StopAudio(eAudioTypes.FXLooping);
    }

    IEnumerator JustAddTheCoins(bool show_coins = false) {
        TallyCoins(show_coins);

        float time = Time.time;
        // Waits frame by frame until the tally sets coins_awarded, giving up after 3 seconds.
        do {
            yield return new WaitForEndOfFrame();
        } while (coins_awarded == false && Time.time - time < 3);

        // After the doubled tally the double button grows and hides and the coin button slides
        // back to centre; after the first tally the dazzle and double button appear.
        if (show_coins) {
            double_it_tween = double_it_button.transform.DOScale(Vector3.one * 1.2f, 0.3f).OnComplete(() => {
                double_it_button.gameObject.SetActive(false);
                button_obj.DOLocalMoveX(0, 0.3f);
            });
        } else {
            StartCoroutine(ShowDazzleThenButton());
        }
    }


    /// <summary>
    /// Activates the dazzle and waits 1 second, then moves the button to x = -90 and shows the
    /// double button. When skipping this happens at once and the loop sound is stopped; otherwise
    /// it is tweened. The smack sound plays 0.45 seconds later.
    /// </summary>
    IEnumerator ShowDazzleThenButton() {
        coins_dazzle.Activate();
        yield return new WaitForSeconds(1);
        if (VictoryReveal.Instance.skipping_animations) {
            Vector3 pos = button_obj.localPosition;
            pos.x = -90;
            button_obj.localPosition = pos;
            double_it_button.gameObject.SetActive(true);
            double_it_button.transform.DOScale(Vector3.one, 0.3f);
            if (play_sounds_co != null) {
                StopCoroutine(play_sounds_co);
                play_sounds_co = null;
                AudioManager.StopAudio(eAudioTypes.FXLooping);
            }
        } else {
            button_obj.DOLocalMoveX(-90, 0.3f).OnComplete(() => {
                double_it_button.gameObject.SetActive(true);
                double_it_button.transform.DOScale(Vector3.one, 0.3f);
            });
        }
        yield return new WaitForSeconds(0.45f);
        AudioManager.PlayAudio(eAudioTypes.FX, AudioManager.RandomClip(AudioManager.Instance.clips.level_complete_smack), Constants.sound_volume);
    }

    public void DoubleCoins() {
        // Only the first press counts, so the doubled tally runs at most once until
        // ShowCoinCounter clears owed_double.
        if (owed_double == false) {
            owed_double = true;
            StartCoroutine(JustAddTheCoins(true));
        }
    }

    private void TallyCoins(bool show_coins = true) {
        // Clearing coins_awarded makes JustAddTheCoins wait for this new count, and a running
        // tally tween is killed before the new one starts.
        coins_awarded = false;
        if (coins_tally_tween != null) {
            coins_tally_tween.Kill();
            StopCoroutine(UpdateCoinText(show_coins));
        }
        CancelCoinsToTop();
        StartCoroutine(UpdateCoinText(show_coins));
    }

    void CancelCoinsToTop() {
        StopCoroutine(CoinShower());
    }

    /// <summary>
    /// Each sprite starts at the currency symbol, is reparented to the root and moves to local
    /// (210, 520), offset up to 10 either way. On landing it reports starting_value + coins_landed
    /// as the wallet total, but only while that does not exceed the saved currency.
    /// </summary>
    void SpawnCoin() {
        float r = 10;
        float rX = UnityEngine.Random.Range(-r, r);
        float rY = UnityEngine.Random.Range(-r, r);

        Vector3 destination = new Vector3(210 + rX, 520 + rY, 0);
        Transform coin_sprite = Instantiate(coin_sprite_prefab, currency_symbol.position, Quaternion.identity);
        coin_sprite.SetParent(transform.root);
        coin_sprite.DOLocalMove(destination, coins_adding_speed).OnComplete(() => {
            coins_landed++;

            if (Globals.currency >= (starting_value + coins_landed)) {
                WDEvents.ExecuteAction(WDEvents.onCoinsUpdated, starting_value + coins_landed);
            }
            Destroy(coin_sprite.gameObject);
            WDEvents.ExecuteAction(WDEvents.onCoinReachesWallet);
        });
    }
    /// <summary>
    /// Spawns the earned coins, doubled if owed, with a random gap between one and two
    /// coins_adding_delay. The audio lasts 0.05 seconds per coin with a 0.5 second minimum: 20
    /// coins give 1 second, 4 coins give 0.5 seconds. After the last spawn FinalTotal is saved, and
    /// the loop stops coins_adding_delay + 0.5 seconds later.
    /// </summary>
    IEnumerator CoinShower(bool spawn_coin = true) {
        if (spawn_coin) {
            int coins_to_spawn = Scoring.Instance.coins_earned * (owed_double ? 2 : 1);
            float audio_duration = Mathf.Max(coins_to_spawn * 0.05f, 0.5f);
            AudioManager.PlayWithFade(eAudioTypes.FXLooping, AudioManager.Instance.clips.level_complete_coin_loop, Constants.sound_volume, audio_duration, 0.15f, 0.25f);
            // One coin is spawned for each coin earned, so 0 earned coins spawns none.
            while (coins_to_spawn-- > 0) {
                SpawnCoin();
                yield return new WaitForSeconds(coins_adding_delay + UnityEngine.Random.value * coins_adding_delay);
            }
            Globals.SetCurrency(FinalTotal);
            yield return new WaitForSeconds(coins_adding_delay + 0.5f);
            AudioManager.StopAudio(eAudioTypes.FXLooping);
        }
    }

    /// <summary>
    /// Coins still to be counted into the text; the tally tween drives it to zero, and
    /// PlayCoinsSound waits for that.
    /// </summary>
    private int coins_to_add = 0;
    /// <summary>
    /// Adds the earned coins to the pending amount and tweens it to zero over coins_tally_duration;
    /// each frame the drop since the last frame is added to the counter. For example, 25 pending
    /// that drops to 15 and then to 0 raises the counter by 10 and then by 15. The compare after
    /// the loop catches the final drop before coins_awarded is set.
    /// </summary>
    IEnumerator UpdateCoinText(bool show_coins = true) {
        coins_to_add += Scoring.Instance.coins_earned;
        int last_value = coins_to_add;
        coins_tally_tween = DOTween.To(() => coins_to_add, x => coins_to_add = x, 0, coins_tally_duration).OnKill(() => {
            coins_tally_tween = null;
        });
        if (show_coins) {
            StartCoroutine(CoinShower());
        }

        do {
            yield return new WaitForEndOfFrame();
            _compareAndUpdate(ref last_value);
        } while (coins_to_add > 0);

        _compareAndUpdate(ref last_value);
        coins_awarded = true;
    }

    /// <summary>
    /// last_value is updated through the ref, so each drop is counted only once.
    /// </summary>
    private void _compareAndUpdate(ref int last_value) {
        if (last_value != coins_to_add) {
            int difference = last_value - coins_to_add;
            current_value += difference;
            coins_value_text.text = current_value.AsCurrency();
            last_value = coins_to_add;
        }
    }
}
