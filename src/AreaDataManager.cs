/*
 * Reads the collection asset named "Areas" during preloading and then offers lookups over it.
 * PreloadAssets registers the read and waits for assets, and only then does InitializeManager mark
 * the manager ready. The lookup methods use _areaDataCollection directly, so they need the
 * collection to have been assigned first.
 */
using com.calnero.managers;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public sealed class AreaDataManager : ZenjectBaseManager<AreaDataManager>
{
    private AreaDataCollection _areaDataCollection;

    protected override IEnumerator PreloadAssets()
    {
        ReadCollection<AreaDataCollection>("Areas", collection =>
        {
            _areaDataCollection = collection;
        });

        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager()
    {
        SetManagerReady();
        yield break;
    }

    public AreaData GetAreaByTemplateName(string templateName)
    {
        AreaData area = _areaDataCollection.GetAreaByTemplateName(templateName);
        return area;
    }
    
    public AreaData GetAreaByNo(int areaNo)
    {
        AreaData area = _areaDataCollection.GetAreaByNo(areaNo);
        return area;
    }

    public List<AreaData> GetAreaList()
    {
        // Returns a new list sorted by areaNo and leaves the stored list unchanged; OrderBy is
        // stable, so areas with equal numbers keep their list order.
        return _areaDataCollection.areaList.OrderBy(a => a.areaNo).ToList();
    }

    public AreaDataCollection GetAreaDataCollection()
    {
        return _areaDataCollection;
    }
}
