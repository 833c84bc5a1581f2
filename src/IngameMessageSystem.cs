/*
 * Shows queued in-game messages one at a time on the HUD, each for about two seconds. Add appends
 * to the queue, and Update keeps the front entry on screen until its timer runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public class IngameMessageSystem : MonoBehaviour {
	#region members
	
	public IngameMessageGUI p_IngameMessageGUI;
	
	private IngameMessageGUI ingameMessageGUI;
	
	private IngameMessage _actualIngameMessage;
	
	private float _actualTime;
	
	/// <summary>
	/// FIFO queue; the entry at index 0 is the one on display.
	/// </summary>
	List<IngameMessage> Messages = new List<IngameMessage>() ;
	
	#endregion

	#region Methods
	
	// Update is called once per frame
	void Update () {
		if( Messages.Count > 0 )
		{
			// The first frame with a pending message makes it current, resets the timer and builds
			// its label.
			if( _actualIngameMessage == null )
			{
				_actualIngameMessage = Messages[0];
				_actualTime = 0;
				RefreshGUI();
			}
			else
			if( _actualTime >= 2f )
			{
				// After two seconds the entry is removed and RefreshGUI only destroys the label,
				// since the current message is now null. The next message starts on the following
				// frame.
				_actualIngameMessage = null;
				
				Messages.RemoveAt( 0 );
				
				RefreshGUI();
			}
			else
			{
				_actualTime += Time.deltaTime;
			}
		}
	}
	
	public void Add( IngameMessage message )
	{
		Messages.Add( message );
	}
	
	public void RefreshGUI()
	{
		DestroyIngameMessageGUI();
		
		// With no HUD the message still times out but nothing is drawn.
		if( CGame.menuLayer.hud != null && _actualIngameMessage != null )
		{
			
			ingameMessageGUI = Instantiate( p_IngameMessageGUI ) as IngameMessageGUI;
			
			ingameMessageGUI.transform.parent = CGame.menuLayer.hud.transform;
			// Placed 340 units above the HUD origin.
			ingameMessageGUI.transform.localPosition = new Vector3( 0 , 340 , -1 );
			
			ingameMessageGUI.Init( _actualIngameMessage );
			
		}
	}
	
	public void DestroyIngameMessageGUI()
	{
		
		if( ingameMessageGUI != null )
			Destroy( ingameMessageGUI.gameObject );
		ingameMessageGUI = null;
	}
	
	#endregion
}

public class IngameMessage
{
	public string Text;
	public Color32 Color;
	
	public IngameMessage( string text , Color32 c )
	{
		Text = text;
		Color = c;
	}
}
