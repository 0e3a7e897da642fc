/*
 * Loads one league's car assets from an asset bundle named after the league and keeps a plain and
 * a mirrored CarData for each car model. LoadAssets is a coroutine: it loads the bundle and reads
 * each model's two BundledCarData assets in turn. ProcessCarData turns each asset into GPU
 * buffers, and the asset is destroyed before the next read. Finally the bundle is unloaded and the
 * loader is marked ready. MakeShell needs loading to be finished; it clones the chosen shell and
 * hands it the stored buffers, which UnloadAssets later disposes.
 */
using System.Collections;
using UnityEngine;
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.Globals;

namespace DORNEMEX.CarManager
{

public class CarLoader {
	private bool                     m_is_loaded;
    private readonly string          LEAGUE;
    private CarData[]                m_car_data;
    private CarData[]                m_mirrored_car_data;

    public CarLoader(string league) {
        m_car_data = new CarData[(int)CarModel.MAX];
        m_mirrored_car_data = new CarData[(int)CarModel.MAX];
        LEAGUE = league;
        m_is_loaded = false;
    } // CarLoader()
    
	public IEnumerator LoadAssets() {
        // For league "xyz" this gives bundle "cars_xyz.rab" and per-model files
        // "xyz_<model>.asset" and "xyz_<model>_mirrored.asset", with the model's enum name filled
        // in.
        string bundle_name = "cars_" + LEAGUE + ".rab";

        // The label pushed here must match the one popped at the end of loading.
        LoadingIndicator.PushLoad("Car Loader [" + LEAGUE + "]");
            // load the bundle into memory...
		    yield return AssetBundleManager.LoadBundleAsync(bundle_name);
            
            //We iterate everything twice because, making any of our data for both mirrored and unmirrored would cause more blocking to occur.
            // extracting the bundles
            for (int model = 0; model < (int)CarModel.MAX; ++model) {
                // load asset asynchronously...
                string model_file = string.Format("{0}_{1}.asset", LEAGUE, (CarModel)model);
                AssetBundleRequest ab_req = AssetBundleManager.GetAssetFromBundleAsync<BundledCarData>(
                        bundle_name, model_file);
                // Yielding the request suspends the coroutine until the asset has been read.
                yield return ab_req;
                
                BundledCarData bundled_data = ab_req.asset as BundledCarData;
                // The bundled asset is destroyed right after conversion (asset destruction
                // allowed); CarData keeps only the shell reference and the newly made buffers.
                m_car_data[model] = ProcessCarData(bundled_data);

                // Release bundled data
                MonoBehaviour.DestroyImmediate(bundled_data, true);

                string mirrored_model_file = string.Format("{0}_{1}_mirrored.asset", LEAGUE, (CarModel)model);
                ab_req = AssetBundleManager.GetAssetFromBundleAsync<BundledCarData>(
                        bundle_name, mirrored_model_file);
                yield return ab_req;

                BundledCarData mirrored_bundled_data = ab_req.asset as BundledCarData;
                m_mirrored_car_data[model] = ProcessCarData(mirrored_bundled_data);

                // Release bundled data
                MonoBehaviour.DestroyImmediate(mirrored_bundled_data, true);
            } // for each model

			// unload the bundle - keeps the assets
			AssetBundleManager.UnloadBundle(   bundle_name );

			// Set only after every model and its mirror is processed, so IsLoaded stays false
			// while the coroutine is still running.
			m_is_loaded = true;
        LoadingIndicator.PopLoad("Car Loader [" + LEAGUE + "]");
    } // LoadAssets()

	/// <summary>
	/// Copies the shell reference and, when LOD data exists, uploads each LOD and damage level's
	/// vertex array to a raw ComputeBuffer. The count is vertex_data.Length * 8 with stride 8, so
	/// 100 entries give 800 elements of 8 bytes (6400 bytes). Expects lods and each damage_levels
	/// array to cover every CarLOD and CarDamageLevel value. Without LOD data every buffer slot
	/// stays null.
	/// </summary>
	public static CarData ProcessCarData(BundledCarData bundled_data)
    {
        CarData data = new CarData();

        data.shell = bundled_data.shell;

        // create the CarData from the given data
        if(bundled_data.lods != null && bundled_data.lods.Length > 0)
        {
            for (int l = 0; l < (int)CarLOD.MAX; l++) {
                for (int d = 0; d < (int)CarDamageLevel.MAX; d++) {
                    VertexBlendData[] vertex_data = bundled_data.lods[l].damage_levels[d].vertex_data;
                    ComputeBuffer new_buffer = new ComputeBuffer(vertex_data.Length * 8, 8, ComputeBufferType.Raw);
                    new_buffer.SetData(vertex_data);
                    data.blend_buffers[l, d] = new_buffer;
                } // per damage level
            } // per lod
        }
               
        return data;
    } // ProcessCarData()

    /// <summary>
    /// Drops the shell reference and disposes each non-null buffer. Each slot is then set to null,
    /// so a second unload disposes nothing twice.
    /// </summary>
    private void unload_car_data(CarData cd) {
        cd.shell = null;

        // clear the buffers
        for(int l = 0; l < (int)CarLOD.MAX; l++) {
            for(int d = 0; d < (int)CarDamageLevel.MAX; d++) {
                ComputeBuffer cb = cd.blend_buffers[l, d];
                if(cb != null) {
                    cb.Dispose();
                    cd.blend_buffers[l, d] = null;
                }
            } // for damage
        } // for lod
    } // unload_car_data()

    	public void UnloadAssets() {
        for(int i = 0; i < (int)CarModel.MAX; i++) {
            unload_car_data(m_car_data[i]);
            unload_car_data(m_mirrored_car_data[i]);
        } // for i

        m_is_loaded = false;
    } // UnloadAssets()

	public bool IsLoaded() {
        return m_is_loaded;
    } // IsLoaded()

    /// <summary>
    /// gas_mirrored chooses the mirrored set; the model's enum name becomes the new object's name.
    /// </summary>
    public GameObject MakeShell(CarModel model, bool gas_mirrored = false) {
        CarData[] cds = gas_mirrored ? m_mirrored_car_data : m_car_data;

        return MakeShellFromCarData(model.ToString(), cds[(int)model]);
    } // MakeShell()

    /// <summary>
    /// Returns a new empty root named after the model, holding a clone of the shell as its only
    /// child. When the clone has a CarBlender, every LOD and damage slot gets the very buffer
    /// object stored in data, null slots included. All shells made from one CarData therefore share
    /// those buffers.
    /// </summary>
    public static GameObject MakeShellFromCarData(string name, CarData data) {
        GameObject str = new GameObject();
        str.name = name;

        GameObject shell = data.shell;
        GameObject this_shell = MonoBehaviour.Instantiate(shell) as GameObject;
        this_shell.name = name;

        // do we need to set the damage levels?
        CarBlender car_blender = this_shell.GetComponent<CarBlender>();
        if(car_blender != null) {
            for(int l = 0; l < (int)CarLOD.MAX; l++) {
                for(int d = 0; d < (int)CarDamageLevel.MAX; d++) {
                    ComputeBuffer buffer = data.blend_buffers[l, d];
                    car_blender.SetDamageBuffer((CarLOD)l, (CarDamageLevel)d, buffer);
                }
            } // for l
        } // if we need to worry about blender stuff

        this_shell.transform.SetParent(str.transform);

        return str;
    } // MakeShellFromCarData()
} // CarLoader
} // DORNEMEX.CarManager
