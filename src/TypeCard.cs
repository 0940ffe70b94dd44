// A row of the join type list in the clan search
public class TypeCard
{
	public JoinType Type;
}
