// Kinds of drag of DragAndDropSystem
public enum TypeDrag
{
	DragOne,
	DragTwo
}
