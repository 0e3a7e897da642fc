/*
 * Persona list types. BasePersonaList builds id lookup, containment and enumeration on top of an
 * abstract count and indexer. SimplePersonaList backs these with one swappable list.
 * AggregatedPersonaList chains several lists into one continuous index range.
 */
using DORNEMEX;
using System.Collections;
using System.Collections.Generic;

public abstract class BasePersonaList : IPersonaList
{
	public abstract int Count { get; }
	public abstract IPersona this[ int i ] { get; }

	/// <summary>
	/// Linear scan that returns the first persona with a matching id, or null.
	/// </summary>
	public IPersona GetById( PersonaId id )
	{
		for( int i = 0; i < Count; ++i )
		{
			if( this[ i ].id == id ) return this[ i ];
		}

		return null;
	}

	public IEnumerator GetEnumerator()
	{
		for( int i = 0; i < Count; ++i )
		{
			yield return this[ i ];
		}
	}

	public virtual bool ContainsId( PersonaId id )
	{
		return GetById( id ) != null;
	}
}

public class SimplePersonaList : BasePersonaList
{
	private List< IPersona > m_personas = new List< IPersona >();

	public SimplePersonaList( List< IPersona > l )
	{
		m_personas = l;
	}

	/// <summary>
	/// Stores the caller's list object itself, so later changes to that list show through.
	/// </summary>
	public void SetList( List< IPersona > l )
	{
		m_personas = l;
	}

	public override int Count { get { return m_personas.Count; } }
	public override IPersona this[ int i ] { get { return m_personas[ i ]; } }
}

public class AggregatedPersonaList : BasePersonaList
{
	private List< IPersonaList > m_l;

	public AggregatedPersonaList()
	{
		m_l = new List< IPersonaList >();
	}

	public void AddList( IPersonaList l )
	{
		m_l.Add( l );
	}

	public override int Count
	{
		get
		{
			int total = 0;
			for( int i = 0; i < m_l.Count; ++i )
			{
				total += m_l[ i ].Count;
			}
			return total;
		}
	}

	/// <summary>
	/// Example: lists of sizes 3 and 2 with idx 4 skip the first list, reduce idx to 1 and return
	/// the second list's item 1; an index at or past the total returns null.
	/// </summary>
	public override IPersona this[ int idx ]
	{
		get
		{
			for( int i = 0; i < m_l.Count; ++i )
			{
				if( idx < m_l[ i ].Count ) return m_l[ i ][ idx ];
				idx -= m_l[ i ].Count;
			}
			return null;
		}
	}
}
