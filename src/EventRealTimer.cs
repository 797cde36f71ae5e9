/*
 * Provides the same one-shot timers as EventTimer, but measures them with
 * Time.realtimeSinceStartup, so Time.timeScale does not affect them. Only Set, End and Lambda are
 * overridden. The inherited EndSet calls these virtual methods, so it also follows real time.
 */
using UnityEngine;

public class EventRealTimer : EventTimer {
	public EventRealTimer()
	{
		Reset();
	}	
	public override void	Set( float	_time )
	{
		timeStart 	= Time.realtimeSinceStartup;
		timeEnd		= timeStart + _time;
		timeEnded	= false;
	}
	public override void	Set( int	_idx, float	_time )
	{
		Up( _idx );
		subTimeStart[ _idx ] 	= Time.realtimeSinceStartup;
		subTimeEnd[ _idx ]		= subTimeStart[ _idx ] + _time;
		subTimeEnded[ _idx ]	= false;
	}
	public override bool	End( int _idx )
	{
		if( IsEnd( _idx ) )
		{
			return false;
		}
		if( Time.realtimeSinceStartup >= subTimeEnd[ _idx ] )
		{
			subTimeEnded[ _idx ] = true;
		}
		return IsEnd( _idx );
	}
	public override bool	End()
	{
		if( IsEnd() )
		{
			return false;
		}
		if( timeEnded == false)
		{
			timeEnded = Time.realtimeSinceStartup >= timeEnd;
		}
		return IsEnd();
	}
	public override float	Lambda()
	{
		// For example, Set(4) at real time 10 makes Lambda return 0.25 at time 11.
		return ( Time.realtimeSinceStartup - timeStart ) / ( timeEnd - timeStart );
	}
	public override float	Lambda( int _idx )
	{
		return ( Time.realtimeSinceStartup - subTimeStart[ _idx ] ) / ( subTimeEnd[ _idx ] - subTimeStart[ _idx ] );
	}
}
