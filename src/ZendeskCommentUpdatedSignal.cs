/// <summary>
/// Signal payload carrying a comment count, fixed at construction.
/// </summary>
public class ZendeskCommentUpdatedSignal
{
    public int CommentCount;

    public ZendeskCommentUpdatedSignal(int commentCount)
    {
        CommentCount = commentCount;
    }
}
