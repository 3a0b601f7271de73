// One entry of a ListDataCollection: the text shown, its key (e.g. an area id), an optional catalogue class and its position.
public class ListData
{
    public string content;
    public string pkey;
    public ClassListData cdata;
    public int index;
}
