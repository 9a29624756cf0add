/**
 A customer in the register game: comes in from the door (Respawn), asks for its wares at the counter and goes out again
 */

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// SetupRound fills in what the customer wants, brings and sees on the counter, then walks it to
/// the counter, where the register controller takes it through NewRound. Leave walks it back to the
/// spot SetupRound found it on and destroys it.
/// </summary>
[System.Serializable]
public class ShopNPC : MonoBehaviour {
	/// <summary>
	/// SetupRound rebuilds these each round: availableItems are the wares on the counter (in
	/// Subtraction, also the change), availableCoins is the money the customer brings, and wants is
	/// the order PlayCombinedPhrase reads out.
	/// </summary>
	public List<ShopItemContainer> availableItems = new List<ShopItemContainer>();
	public List<ShopItemContainer> availableCoins = new List<ShopItemContainer>();
	public List<ShopItemContainer> wants = new List<ShopItemContainer>();
	/// <summary>
	/// Only TenFriends sets these two; every other mode leaves them at 0 and 1.
	/// </summary>
	public int pairTotalValue = 0;
	public int multiplier = 1;
	/// <summary>
	/// leaving lets Leave run only once; talking stays true while the newest PlayCombinedPhrase is
	/// still speaking.
	/// </summary>
	public bool leaving = false;
	public bool talking = false;
	
	public Animation animator;
	public GameObject dialogueBox;
	public ShopDialogueBox dialogueBoxScript;
	public Vector3 dialogueBoxOffset = new Vector3(0, 2.5f, 0);
	
	// Which of the wares' clips (ShopCreator.audioSingleList/audioMultiList) are in this customer's voice
	public int voice = 0;
	public AudioClip happyAudio;
	public AudioClip wantBuyAudio;
	public AudioClip wantBorrowAudio;
	public AudioClip andAudio;
	public AudioClip doubleAudio;
	public AudioClip halfAudio;
	/// <summary>
	/// numberAudio[n] says the number n. With the default 11 slots only 2 to 10 are used, because
	/// an amount of 1 uses the single clip and larger amounts get no number clip.
	/// </summary>
	public AudioClip[] numberAudio = new AudioClip[11];
	
	public float walkSpeed = 2.0f;
	public float turningSpeed = 10;
	public float counterDistance = 1.5f;
	
	private MiniGameMode miniGameMode = MiniGameMode.None;
	private Vector3 spawnPosition;
	private RegisterGameController registerControllerScript;
	/// <summary>
	/// Each PlayCombinedPhrase raises this, so an older run can tell that a newer one has replaced
	/// it.
	/// </summary>
	private int phraseCount = 0;
	
	// Levels of the register game, index = level-1: how many kinds of wares and how many of each the customer wants
	private int[] normalKinds = new int[]{1,1,2,2,2, 1,1,2,2,2,3,3, 1,1,2,2,2,3,3,2,3,4};
	/// <summary>
	/// These are read at Mathf.Clamp(level, 1, length) - 1, so levels past the end reuse the last
	/// entry. Normal level 7 gives 1 kind, up to 2 of it; level 30 gives level 22's 4 kinds, up to
	/// 2 each.
	/// </summary>
	private int[] normalAmount = new int[]{1,2,1,2,3, 1,2,1,2,1,1,2, 1,2,1,2,1,1,2,3,3,2};
	private int[] subtractionKinds = new int[]{1,1,2, 1,1,2,2,2, 1,1,2,2,2,3,3,3};
	private int[] subtractionAmount = new int[]{1,1,1, 1,2,1,1,2, 1,2,1,1,2,1,1,2};
	// ten friends: the two wares cost pairTotalValue*multiplier together
	private int[] tenFriendsTotal = new int[]{5,10,10,10,10, 100, 10,100,100,1000};
	/// <summary>
	/// For each level, the multiplier scales both pair values and the money, and tenFriendsWares is
	/// how many wares go on the counter. Level 4 gives a pair of 10, times 10, with 4 wares, so two
	/// of them cost 100 together.
	/// </summary>
	private int[] tenFriendsMultiplier = new int[]{1,1,1,10,10, 1, 100,10,10,1};
	private int[] tenFriendsWares = new int[]{3,4,6,4,6, 6, 4,5,7,7};
	
	/// <summary>
	/// This uses the Animation on this object, or else the first one found in its children.
	/// shoptalk, shophappy, shopsad and shopcollect must exist in it; shopidle need not. The talk
	/// and one-shot clips go on layer 1 so they play over the idle loop on layer 0.
	/// </summary>
	public virtual void Awake() {
		if(animator == null) {
			if(GetComponent("Animation") == null)
				animator = (Animation)gameObject.GetComponentInChildren(typeof(Animation));
			else
				animator = GetComponent("Animation") as Animation;
		}
		if(animator["shopidle"]) {
			animator["shopidle"].clip.wrapMode = WrapMode.Loop;
			animator["shopidle"].layer = 0;
		}
		animator["shoptalk"].clip.wrapMode = WrapMode.Loop;
		animator["shoptalk"].layer = 1;
		animator["shophappy"].clip.wrapMode = WrapMode.Once;
		animator["shophappy"].layer = 1;
		animator["shopsad"].clip.wrapMode = WrapMode.Once;
		animator["shopsad"].layer = 1;
		animator["shopcollect"].clip.wrapMode = WrapMode.Once;
		animator["shopcollect"].layer = 1;
	}
	
	// Decides what this customer wants and brings, then walks to the counter
	public virtual void SetupRound(MiniGameMode mode, int level, int round) {
		miniGameMode = mode;
		// This spot is remembered so WalkOut can bring the customer back here.
		spawnPosition = transform.position;
		// The register controller must already be in the scene under this clone name, or this
		// lookup fails.
		GameObject objectList = GameObject.Find("RegisterGame Controller(Clone)");
		registerControllerScript = objectList.GetComponent("RegisterGameController") as RegisterGameController;
		
		availableItems.Clear();
		availableCoins.Clear();
		wants.Clear();
		pairTotalValue = 0;
		multiplier = 1;
		
		List<ShopItemContainer> wares = new List<ShopItemContainer>();
		int kinds = 1;
		int amount = 1;
		// the first customer of a game asks for one kind of ware less
		int fewer = (round <= 1) ? 1 : 0;
		switch(mode) {
		case MiniGameMode.Values:			// borrow: no prices, no money
			ShopList.instance.AddItemsWithRandomValue(wares, 0, 0);
			StaticController.ShuffleItemList(wares);
			// Level 1 wants one ware and later levels want two, up to 5 of each.
			kinds = (level > 1) ? 2 : 1;
			ChooseWants(wares, kinds - fewer, 5);
			break;
		case MiniGameMode.HalfDouble:		// borrow: the second ware is double or half the first
			ShopList.instance.AddItemsWithRandomValue(wares, 0, 0);
			StaticController.ShuffleItemList(wares);
			ChooseWants(wares, 2, 1);
			// Random.Range(0, 2) gives 0 or 1. The first branch wants an even 2 to 10 and then
			// half of that; the second wants 1 to 5 and then double that, for example 8 and 4, or
			// 3 and 6.
			if(Random.Range(0, 2) == 0) {
				wants[0].m_itemWantAmount = Random.Range(1, 6) * 2;
				wants[1].m_itemWantAmount = wants[0].m_itemWantAmount / 2;
			}
			else {
				wants[0].m_itemWantAmount = Random.Range(1, 6);
				wants[1].m_itemWantAmount = wants[0].m_itemWantAmount * 2;
			}
			break;
		case MiniGameMode.Normal:			// buy: the money put in the register is the price of it all
			kinds = normalKinds[Mathf.Clamp(level, 1, normalKinds.Length)-1];
			amount = normalAmount[Mathf.Clamp(level, 1, normalAmount.Length)-1];
			// Price ranges grow with the level: 1 to 10 up to level 5, 10 to 100 up to level 12,
			// and 100 to 1000 after that.
			if(level <= 5)
				ShopList.instance.AddItemsWithRandomValue(wares, 1, 10);
			else if(level <= 12)
				ShopList.instance.AddItemsWithRandomValue(wares, 10, 100);
			else
				ShopList.instance.AddItemsWithRandomValue(wares, 100, 1000);
			StaticController.ShuffleItemList(wares);
			ChooseWants(wares, kinds - fewer, amount);
			// With exact set to false, every coin kind goes on offer, not just the coins that add
			// up to the price.
			AddCoins(availableCoins, ShopList.instance.coinList, ShopList.instance.coinsInList, WantedValue(), false);
			break;
		case MiniGameMode.Subtraction:		// buy: the customer pays too much and the change goes back
			kinds = subtractionKinds[Mathf.Clamp(level, 1, subtractionKinds.Length)-1];
			amount = subtractionAmount[Mathf.Clamp(level, 1, subtractionAmount.Length)-1];
			int payUnit = 10;
			if(level <= 3)
				ShopList.instance.AddItemsWithRandomValue(wares, 1, (level == 2) ? 20 : 10);
			else if(level <= 8) {
				ShopList.instance.AddItemsWithRandomValue(wares, 10, 100);
				payUnit = 100;
			}
			else {
				ShopList.instance.AddItemsWithRandomValue(wares, 100, 1000);
				payUnit = 1000;
			}
			StaticController.ShuffleItemList(wares);
			ChooseWants(wares, kinds - fewer, amount);
			int price = WantedValue();
			// The price is rounded up to the next whole payUnit, and the result is always above
			// the price. A price of 37 with a unit of 10 pays 40, and a price of 40 pays 50, so
			// there is always change.
			int payment = (price / payUnit + 1) * payUnit;
			// a check is cashed in only from the second shop on (ShopItem.Dropped)
			GameObject check = CheckCreator();
			// With a shop version set and a Coin_Check in the coin list, the customer pays with
			// one check worth the payment. Otherwise the payment comes as exact coins, biggest
			// first.
			if(StaticController.instance.shopVersion != string.Empty && check != null)
				availableCoins.Add(new ShopItemContainer(check, 0, 1, payment));
			else
				AddCoins(availableCoins, ShopList.instance.coinList, ShopList.instance.coinsInList, payment, true);
			// The change, payment minus price, is offered from the coin-ware list among the
			// counter wares, not from the customer's money.
			AddCoins(availableItems, ShopList.instance.itemList_coins, ShopList.instance.itemsInList_coins, payment - price, false);
			break;
		case MiniGameMode.TenFriends:		// buy any two wares for all the money the customer has
			pairTotalValue = tenFriendsTotal[Mathf.Clamp(level, 1, tenFriendsTotal.Length)-1];
			multiplier = tenFriendsMultiplier[Mathf.Clamp(level, 1, tenFriendsMultiplier.Length)-1];
			ShopList.instance.AddItemsWithRandomValue(wares, 1, pairTotalValue);
			StaticController.ShuffleItemList(wares);
			// At level 4 this puts out 4 of the shuffled wares, or fewer if the list is short. The
			// two lines after this need at least two wares.
			int count = Mathf.Min(tenFriendsWares[Mathf.Clamp(level, 1, tenFriendsWares.Length)-1], wares.Count);
			for(int i = 0; i < count; i++)
				availableItems.Add(wares[i]);
			// two of them make a pair for sure
			int first = Random.Range(1, pairTotalValue);
			availableItems[0].SetValue(first);
			availableItems[1].SetValue(pairTotalValue - first);
			foreach(ShopItemContainer ware in availableItems)
				ware.SetValue(ware.m_itemValue * multiplier);
			StaticController.ShuffleItemList(availableItems);
			// The two wants are entries made from anyItemCreator, with a count of -1, instead of
			// chosen wares.
			wants.Add(new ShopItemContainer(ShopList.instance.anyItemCreator, 1, -1, 0));
			wants.Add(new ShopItemContainer(ShopList.instance.anyItemCreator, 1, -1, 0));
			AddCoins(availableCoins, ShopList.instance.coinList, ShopList.instance.coinsInList, pairTotalValue * multiplier, true);
			break;
		default:
			break;
		}
		
		if(animator["shopidle"])
			animator.CrossFade("shopidle", 0.2f);
		StartCoroutine("WalkToCounter");
	}
	
	// The first kinds wares are wanted; the counter shows at most 7 wares, the wanted ones among them
	private void ChooseWants(List<ShopItemContainer> wares, int kinds, int maxAmount) {
		// The count is clamped to at least 1, so a first-round customer whose level gives one kind
		// (1 - 1 = 0) still wants one ware.
		kinds = Mathf.Clamp(kinds, 1, wares.Count);
		for(int i = 0; i < kinds; i++) {
			wares[i].m_itemWantAmount = Random.Range(1, maxAmount+1);
			wants.Add(wares[i]);
		}
		// The wanted wares are at the front of the list, so the counter's first 7 hold all of them
		// whenever there are no more than 7 kinds; the shuffle then hides where they are.
		for(int i = 0; i < wares.Count && i < 7; i++)
			availableItems.Add(wares[i]);
		StaticController.ShuffleItemList(availableItems);
	}
	
	private int WantedValue() {
		int value = 0;
		foreach(ShopItemContainer want in wants)
			value += want.m_itemValue * want.m_itemWantAmount;
		return value;
	}
	
	// Coins (or change) making up value, biggest coins first. Exact: just those coins; else a stock of every coin that is enough.
	private void AddCoins(List<ShopItemContainer> target, GameObject[] list, int listCount, int value, bool exact) {
		List<ShopCreator> kinds = new List<ShopCreator>();
		// Only the first listCount slots are read. Empty slots, Coin_Check and anything worth 0 or
		// less are skipped.
		for(int i = 0; i < listCount && i < list.Length; i++) {
			if(list[i] == null)
				continue;
			ShopCreator script = list[i].GetComponent("ShopCreator") as ShopCreator;
			if(script.item.name != "Coin_Check" && script.itemValue > 0)
				kinds.Add(script);
		}
		// SortByValue puts the largest value first, which is the greedy order the division below
		// relies on.
		kinds.Sort(SortByValue);
		int left = value;
		foreach(ShopCreator kind in kinds) {
			// This is greedy: 18 with coin kinds 10, 5, 2 and 1 gives one of each and leaves 0.
			int count = left / kind.itemValue;
			left -= count * kind.itemValue;
			if(exact) {
				if(count > 0)
					target.Add(new ShopItemContainer(kind.gameObject, 0, count, kind.itemValue));
			}
			else
				target.Add(new ShopItemContainer(kind.gameObject, 0, (count > 10) ? count : -1, kind.itemValue));
		}
	}
	
	private int SortByValue(ShopCreator a, ShopCreator b) {
		return b.itemValue.CompareTo(a.itemValue);
	}
	
	/// <summary>
	/// This returns the first Coin_Check within the used part of the coin list, or null if there is
	/// none.
	/// </summary>
	private GameObject CheckCreator() {
		for(int i = 0; i < ShopList.instance.coinsInList && i < ShopList.instance.coinList.Length; i++) {
			GameObject coin = ShopList.instance.coinList[i];
			if(coin == null)
				continue;
			ShopCreator script = coin.GetComponent("ShopCreator") as ShopCreator;
			if(script.item.name == "Coin_Check")
				return coin;
		}
		return null;
	}
	
	// Across the counter from the player
	private Vector3 CounterPosition() {
		// An object tagged ShopTable and SceneController.instance.player must exist. The spot lies
		// counterDistance beyond the table on the line from the player, at spawn height: player at
		// x 0, table at x 4 and a distance of 1.5 give x 5.5.
		Transform table = GameObject.FindWithTag("ShopTable").transform;
		Vector3 away = table.position - SceneController.instance.player.position;
		away.y = 0;
		Vector3 counter = table.position + away.normalized * counterDistance;
		counter.y = spawnPosition.y;
		return counter;
	}
	
	private void WalkTowards(Vector3 target) {
		Vector3 dir = target - transform.position;
		dir.y = 0;
		// Turning is skipped when the target is straight above or below, since LookRotation has no
		// direction to face there.
		if(dir != Vector3.zero)
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime*turningSpeed);
		transform.position = Vector3.MoveTowards(transform.position, target, walkSpeed*Time.deltaTime);
	}
	
	private IEnumerator WalkToCounter() {
		Vector3 counter = CounterPosition();
		// The walk stops within 0.05 and then snaps to the counter, since MoveTowards moves at
		// most walkSpeed × deltaTime per frame.
		while(Vector3.Distance(transform.position, counter) > 0.05f) {
			WalkTowards(counter);
			yield return null;
		}
		transform.position = counter;
		// The round waits until the customer faces the player within 10 degrees.
		yield return StartCoroutine(LookAt(SceneController.instance.player));
		
		// NewRound gets this customer before the dialogue box is made from the controller's prefab
		// above its head and the order is spoken.
		registerControllerScript.NewRound(transform);
		dialogueBox = (GameObject)Instantiate(registerControllerScript.dialogueBox, transform.position + dialogueBoxOffset, Quaternion.identity);
		dialogueBoxScript = dialogueBox.GetComponent("ShopDialogueBox") as ShopDialogueBox;
		StartCoroutine("PlayCombinedPhrase");
	}
	
	private IEnumerator LookAt(Transform target) {
		Vector3 lookPosition = target.position;
		lookPosition.y = transform.position.y;
		if(lookPosition == transform.position)
			yield break;
		Quaternion rotation = Quaternion.LookRotation(lookPosition-transform.position);
		while(Quaternion.Angle(transform.rotation, rotation) > 10) {
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime*turningSpeed);
			yield return null;
		}
	}
	
	/// <summary>
	/// A second call does nothing. Only coroutines started by name can be stopped by name, and both
	/// of these were started that way. The dialogue box is removed before the walk back.
	/// </summary>
	public virtual void Leave() {
		if(leaving)
			return;
		leaving = true;
		talking = false;
		StopCoroutine("WalkToCounter");
		StopCoroutine("PlayCombinedPhrase");
		if(dialogueBox)
			Destroy(dialogueBox);
		StartCoroutine("WalkOut");
	}
	
	private IEnumerator WalkOut() {
		while(Vector3.Distance(transform.position, spawnPosition) > 0.05f) {
			WalkTowards(spawnPosition);
			yield return null;
		}
		Destroy(gameObject);
	}
	
	// Says the order, the same way the dialogue text reads (RegisterGameController.SetDialogueText)
	public virtual IEnumerator PlayCombinedPhrase() {
		// This works as a token. A newer call raises phraseCount, and the older run's loop stops
		// at its next clip, leaving talking and the animation to the newer run.
		phraseCount++;
		int myPhrase = phraseCount;
		talking = true;
		animator.CrossFade("shoptalk", 0.2f);
		
		List<AudioClip> phrase = new List<AudioClip>();
		if(miniGameMode == MiniGameMode.Values || miniGameMode == MiniGameMode.HalfDouble)
			phrase.Add(wantBorrowAudio);
		else
			phrase.Add(wantBuyAudio);
		// For example, 3 of one ware and 1 of another gives: the buy clip, number 3, the plural
		// clip, the and clip, then the singular clip.
		for(int i = 0; i < wants.Count; i++) {
			ShopCreator creator = wants[i].m_item.GetComponent("ShopCreator") as ShopCreator;
			int amount = wants[i].m_itemWantAmount;
			// In HalfDouble the second ware says double or half of the ware before it, instead of
			// a number.
			if(miniGameMode == MiniGameMode.HalfDouble && i > 0) {
				if(amount > wants[i-1].m_itemWantAmount)
					phrase.Add(doubleAudio);
				else
					phrase.Add(halfAudio);
				phrase.Add(creator.audioMultiList[voice]);
			}
			else if(amount > 1) {
				if(amount < numberAudio.Length)
					phrase.Add(numberAudio[amount]);
				phrase.Add(creator.audioMultiList[voice]);
			}
			else
				phrase.Add(creator.audioSingleList[voice]);
			// The and clip goes between wares, never after the last one.
			if(wants.Count-i > 1)
				phrase.Add(andAudio);
		}
		
		AudioSource source = GetComponent<AudioSource>();
		// Null clips are skipped, and each clip is waited out for its full length before the next
		// one plays.
		for(int i = 0; i < phrase.Count && myPhrase == phraseCount; i++) {
			if(phrase[i] == null)
				continue;
			source.clip = phrase[i];
			source.Play();
			yield return new WaitForSeconds(phrase[i].length);
		}
		// Only the newest run ends the talking state and the talk animation.
		if(myPhrase == phraseCount) {
			talking = false;
			animator.Stop("shoptalk");
		}
	}
	
	/// <summary>
	/// This plays through the same AudioSource as the phrases, replacing whatever clip was in it.
	/// </summary>
	public virtual void PlaySound(AudioClip sound) {
		GetComponent<AudioSource>().clip = sound;
		GetComponent<AudioSource>().Play();
	}
}
