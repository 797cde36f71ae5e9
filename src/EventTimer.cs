/*
 * Implements one-shot countdown timers driven by Time.time: one main timer plus indexed sub-timers
 * that grow on demand. Set arms a timer, and End polls it, returning true only on the call that
 * first sees it expire. IsEnd reports the stored expired flag, EndSet re-arms on that expiry, and
 * Lambda gives the elapsed fraction.
 */
using UnityEngine;

public class EventTimer {
	
	private const int INIT_TIMERS	= 3;
	private const int ADD_TIMERS	= 2;
	
	protected float		timeStart;
	protected float		timeEnd;
	protected bool		timeEnded;
	
	protected float[]	subTimeStart 	= new float[ INIT_TIMERS ];
	protected float[]	subTimeEnd		= new float[ INIT_TIMERS ];
	protected bool[]	subTimeEnded	= new bool[ INIT_TIMERS ];
	
	public EventTimer()
	{
		Reset();
	}

	/// <summary>
	/// Clears only the expired flags; start and end times stay as they were.
	/// </summary>
	public void	Reset()
	{
		timeEnded = false;
		for( int i = 0; i < subTimeEnded.Length; i ++ )
		{
			subTimeEnded[ i ] = false;
		}
	}
	public virtual void	Set( float	_time )
	{
		timeStart 	= Time.time;
		timeEnd		= timeStart + _time;
		timeEnded	= false;
	}
	/// <summary>
	/// Grows the arrays to _idx + 2 and copies the old entries. For example, length 3 with index 5
	/// becomes length 7.
	/// </summary>
	public void Up( int	_idx )
	{
		if( _idx >= subTimeEnd.Length )
		{
			float[]	newSubTimeStart		= new float[ _idx + ADD_TIMERS ];
			float[]	newSubTimeEnd		= new float[ _idx + ADD_TIMERS ];
			bool[]	newSubTimeEnded		= new bool[ _idx + ADD_TIMERS ];
			for( int i = 0; i < subTimeStart.Length; i ++ )
			{
				newSubTimeStart[ i ]	= subTimeStart[ i ];
				newSubTimeEnd[ i ]		= subTimeEnd[ i ];
				newSubTimeEnded[ i ]	= subTimeEnded[ i ];
			}
			subTimeStart	= newSubTimeStart;
			subTimeEnd		= newSubTimeEnd;
			subTimeEnded	= newSubTimeEnded;
		}
	}

	public virtual void	Set( int	_idx, float	_time )
	{
		Up( _idx );
		subTimeStart[ _idx ] 	= Time.time;
		subTimeEnd[ _idx ]		= subTimeStart[ _idx ] + _time;
		subTimeEnded[ _idx ]	= false;
	}
	public bool IsEnd( int	_idx )
	{
		return subTimeEnded[ _idx ];
	}
	/// <summary>
	/// An already-expired timer returns false, so a per-frame poll sees true exactly once. An
	/// unarmed sub-timer has end time 0 and expires on its first poll.
	/// </summary>
	public virtual bool	End( int _idx )
	{
		if( IsEnd( _idx ) )
		{
			return false;
		}
		if( Time.time >= subTimeEnd[ _idx ] )
		{
			subTimeEnded[ _idx ] = true;
		}
		return IsEnd( _idx );
	}
	/// <summary>
	/// Re-arming on expiry makes a repeating interval, as the effort-sound spacing uses.
	/// </summary>
	public virtual bool	EndSet( int _idx, float	_time )
	{
		bool endResult =  End( _idx );
		if( endResult )
		{
			Set( _idx, _time );
		}
		return endResult;
	}
	public bool IsEnd()
	{
		return timeEnded;
	}
	public virtual bool	End()
	{
		if( IsEnd() )
		{
			return false;
		}
		if( timeEnded == false)
		{
			timeEnded = Time.time >= timeEnd;
		}
		return IsEnd();
	}
	public bool	EndSet( float _time )
	{
		bool endResult =  End();
		if( endResult )
		{
			Set( _time );
		}
		return endResult;
	}
	/// <summary>
	/// For example, Set(2) at time 10 gives 0.5 at time 11. The value keeps rising past 1 after
	/// expiry.
	/// </summary>
	public virtual float	Lambda()
	{
		return ( Time.time - timeStart ) / ( timeEnd - timeStart );
	}
	public virtual float	Lambda( int _idx )
	{
		return ( Time.time - subTimeStart[ _idx ] ) / ( subTimeEnd[ _idx ] - subTimeStart[ _idx ] );
	}
}
