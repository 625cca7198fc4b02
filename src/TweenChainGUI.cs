using UnityEngine;

public class TweenChainGUI : BaseDemoGUI
{
	public Transform[] cubes;

	void Start()
	{
		// Each cube gets a 0.5-second tween that ping-pongs twice, with position relative to its
		// start.
		var tweenConfig = new GoTweenConfig().setEaseType( GoEaseType.QuadIn )
			.eulerAngles( new Vector3( 0, 360, 0 ) )
			.position( new Vector3( 2, 8, 0 ), true ) // last param in position is isRelative
			.setIterations( 2, GoLoopType.PingPong ); // 2 iterations. Will be inherited by all members of the chain. If specific members need more, set it.

		// The whole chain then replays twice, and the handler fires only after that.
		var chain = new GoTweenChain( new GoTweenCollectionConfig().setIterations( 2 ) ); // 2 iterations. This will be the run once for the chain as a whole
		chain.setOnCompleteHandler( c => Debug.Log( "chain complete" ) );

		foreach( var cube in cubes )
		{
			var tween = new GoTween( cube, 0.5f, tweenConfig );
			chain.append( tween );
		}

		_tween = chain;
	}
}
