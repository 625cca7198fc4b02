/*
 * Keeps a deal of cards as a stack over the shared Game.instance.cards array, with cardCount
 * marking the top. The int constructors fill that array with values 1 to 13 per suit, shuffle it,
 * then snapshot each slot's value and suit into cardDataList. The CardData constructor replays
 * such a snapshot without shuffling, and the save methods write the snapshot as JSON.
 */
using UnityEngine;

public class Deck  {
	
	public class CardData{
		public int value;
		public int suit;
		
		public CardData(){
		}
		
		public CardData (int mValue, int mSuit)
		{
			value = mValue;
			suit = mSuit;
		}
	}
	
	Card card;
	public Card[] cardList;
	int cardCount;
	
	CardData[] cardDataList;
	
	public Deck(int decks){
		init(decks, 4);
	}
	
	/// <summary>
	/// Fewer suits are offset by more decks so each requested deck still yields 52 cards; decks 1
	/// with suits 2 becomes 2 decks, giving 2*13*2 = 52.
	/// </summary>
	public Deck(int decks, int suits){
		if(suits == 2){ //red
			decks *= 2;
		}else if(suits == 1){ //black
			decks *= 4;
		}
		
		init(decks, suits);
	}
	
	/// <summary>
	/// Keeps the stored order with no shuffle, so a replayed game deals the same cards.
	/// </summary>
	public Deck(CardData[] dataList){
		cardDataList = dataList;
		int length = dataList.Length;
		cardList = Game.instance.cards;
		cardCount = length;
		
		for (int i = 0; i < length; i++)
		{
			cardList[i].init(dataList[i].value, dataList[i].suit);
		}
	}
	
	void init(int decks, int suits){
		cardList = Game.instance.cards;
		cardCount = decks*13*suits;
		
		for (int l = 0; l < decks; l++)
    	{
			
			for (int j = 0; j < suits; j++)
			{			
				for (int i = 0; i < 13; i++)
				{
					// Each deck spans suits*13 slots and each suit 13, so with 4 suits, deck 1,
					// suit 2, index 0 lands at 52 + 26 + 0 = 78.
					cardList[l*suits*13+j*13+i].init(i+1, j);
				}
			}
    	} 
		
		shuffle();
		
		// Runs after shuffle so the snapshot holds the shuffled order.
		initCardData();
	}
	
	public void pushCard(Card card){
		cardList[cardCount++] = card;
	}
	/// <summary>
	/// The top card sits at cardCount-1; null comes back once the count is zero.
	/// </summary>
	public Card popCard(){
		if(cardCount>0){
			cardCount--;
			return cardList[cardCount];
		}
		return null;
	}
	
	
	public bool empty(){
		return cardCount<1;
	}
	
	public void shuffle(){
		int rand;
		for (int i = cardCount-1; i > 0; i--)
		{
			// Random.Range with int bounds excludes the upper bound, so i + 1 lets a card stay
			// where it is.
			rand = Random.Range(0, i + 1);
			card = cardList[rand];
			cardList[rand] = cardList[i];
			cardList[i] = card;
		}
	}
	
	/// <summary>
	/// Counts the whole shared array again, so cards dropped by popCard or setEmpty return.
	/// </summary>
	public void reset(){
		if(cardList == null){
			cardCount = 0;
		}else{
			cardCount = cardList.Length;
			for (int i = 0; i < cardCount; i++) {
				cardList[i].reset();
			}
		}
	}
	
	public void saveGameStartData(Rules.RuleType type){
		LocalDB.updateGameStartData(LitJson.JsonMapper.ToJson(cardDataList), type);
	}
	
	public void saveDailyData(string id){
      FileManager.CreateFile(Application.dataPath + "/StreamingAssets", "Solitaire", Rules.RuleType.Solitaire.ToString()+id.ToString()+"True", LitJson.JsonMapper.ToJson(cardDataList));
	}
	
	public CardData[] getCardData(){
		return cardDataList;
	}
	
	void initCardData(){
		cardDataList = null;
		cardDataList = new CardData[cardList.Length];
		for (int i = 0, length = cardList.Length; i < length; i++) {
			cardDataList[i] = new CardData(cardList[i].getValue(), cardList[i].getSuit());
		}
	}
	
	/// <summary>
	/// Only the count drops; the cards stay in the array for reset to recover.
	/// </summary>
	public void setEmpty(){
		cardCount = 0;
	}
	
	public Card getCard(int value, int suit){
		card = null;
		for (int i = 0, length = cardList.Length; i < length; i++)
		{
			card = cardList[i];
			if(card.getValue() == value && card.getSuit() == suit){
				break;
			}
		}
		return card;
	}
	
	public void ChangeCardBack(Sprite sprite){
		for (int i = 0; i < cardList.Length; i++)
		{
			cardList[i].changeBackImg(sprite);
		}
	}
	
	public void ChangeCardFace(Sprite face, Sprite club, Sprite diamond, Sprite spade, Sprite heart, Color black, Color red){
		for (int i = 0; i < cardList.Length; i++)
		{
			cardList[i].changeFaceImg(face, club, diamond, spade, heart, black, red);
		}
	}
	
}
