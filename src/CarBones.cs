/*
 * Builds a bone value-file collection from fixed data: nineteen Bone entries, then two WheelBone
 * entries, then twenty-one BoneLink entries, added in that order by make_stock_car_bone_val. The
 * two public makers share that builder and differ only in the collection name they pass, so the
 * stock car and the pace car get identical content. The nested classes are plain field holders,
 * and nothing here reads the data back or checks it.
 */
using NHostData;

class CarBones
{    

    /// <summary>
    /// In every entry below, each travel_min component is negative and each travel_max component is
    /// positive, so every per-axis range contains zero.
    /// </summary>
    class Bone
    {
        public CalmeNo.Point3D travel_min;
        public CalmeNo.Point3D travel_max;
        public CalmeNo.Point3D link_center;
        public float weakness;
    }

    class WheelBone
    {
        public int bone_id;
        public float z_scale;

        public WheelBone(int _bone_id, float _z_scale) { bone_id = _bone_id;  z_scale = _z_scale; }
    }
    
    class BoneLink
    {
        public int i;
        public int j;
        public float linear;
        public float planar;

        public BoneLink(int _i, int _j, float _linear, float _planar) { i = _i; j = _j; linear = _linear; planar = _planar; }
    }

    /// <summary>
    /// Adds bone_1 to bone_19 in numeric order, each a new Bone with weakness 7. Bones 1, 18 and 19
    /// have link_center x at 0 and an x range even about zero, for example bone_1 from -6 to 6. The
    /// rest come in even-odd pairs, bone_2/bone_3 up to bone_16/bone_17, whose link_center x values
    /// have opposite signs; in most pairs the x range is mirrored too, so bone_2 runs from -6 to 2
    /// and bone_3 from -2 to 6.
    /// </summary>
    private static void add_bones(CValueFileObjectCollection cf)
    {
        Bone bone_1 = new Bone();
        bone_1.travel_min = new CalmeNo.Point3D(-6.0f, -2.0f, -23.0f);
        bone_1.travel_max = new CalmeNo.Point3D( 6.0f, 4.0f, 4.0f);
        bone_1.link_center = new CalmeNo.Point3D(0.0f, 17.0f, 92.6f );
        bone_1.weakness = 7f;            
        cf.AddObject("bone_1", bone_1);                   
                                  
        Bone bone_2 = new Bone();
        bone_2.travel_min = new CalmeNo.Point3D(-6.0f, -4.0f, -13.0f);
        bone_2.travel_max = new CalmeNo.Point3D(2.0f, 4.0f, 2.0f);
        bone_2.link_center = new CalmeNo.Point3D(21.2f, 17.5f, 89.8f);
        bone_2.weakness = 7f;            
        cf.AddObject("bone_2", bone_2);   
                                        
        Bone bone_3 = new Bone();
        bone_3.travel_min = new CalmeNo.Point3D(-2.0f, -4.0f, -13.0f);
        bone_3.travel_max = new CalmeNo.Point3D(6.0f, 4.0f, 2.0f);
        bone_3.link_center = new CalmeNo.Point3D(-21.2f, 17.5f, 89.8f);
        bone_3.weakness = 7f;            
        cf.AddObject("bone_3", bone_3);                                  
               
        Bone bone_4 = new Bone();
        bone_4.travel_min = new CalmeNo.Point3D(-8.0f, -5.0f, -15.0f);
        bone_4.travel_max = new CalmeNo.Point3D(3.0f, 5.0f, 2.0f);
        bone_4.link_center = new CalmeNo.Point3D(35.9f, 12.7f, 74.3f);
        bone_4.weakness = 7f;            
        cf.AddObject("bone_4", bone_4);         
                                        
        Bone bone_5 = new Bone();
        bone_5.travel_min = new CalmeNo.Point3D(-3.0f, -5.0f, -15.0f);
        bone_5.travel_max = new CalmeNo.Point3D(8.0f, 5.0f, 2.0f);
        bone_5.link_center = new CalmeNo.Point3D( -30.9f, 17.5f, 80.4f);
        bone_5.weakness = 7f;            
        cf.AddObject("bone_5", bone_5);   
                                        
        Bone bone_6 = new Bone();
        bone_6.travel_min = new CalmeNo.Point3D(-6.0f, -7.0f, -10.0f);
        bone_6.travel_max = new CalmeNo.Point3D(8.0f, 7.0f, 4.0f);
        bone_6.link_center = new CalmeNo.Point3D(32.1f, 24.5f, 53.5f);
        bone_6.weakness = 7f;            
        cf.AddObject("bone_6", bone_6);   
                                        
        Bone bone_7 = new Bone();
        bone_7.travel_min = new CalmeNo.Point3D(-4.0f, -7.0f, -10.0f);
        bone_7.travel_max = new CalmeNo.Point3D(6.0f, 7.0f, 4.0f);
        bone_7.link_center = new CalmeNo.Point3D(-32.1f, 24.5f, 53.5f);
        bone_7.weakness = 7f;            
        cf.AddObject("bone_7", bone_7);
                
        Bone bone_8 = new Bone();
        bone_8.travel_min = new CalmeNo.Point3D(-8.0f, -8.0f, -12.0f);
        bone_8.travel_max = new CalmeNo.Point3D(4.0f, 12.0f, 2.0f);
        bone_8.link_center = new CalmeNo.Point3D(25.4f, 27.5f, 73.6f);
        bone_8.weakness = 7f;            
        cf.AddObject("bone_8", bone_8);
              
        Bone bone_9 = new Bone();
        bone_9.travel_min = new CalmeNo.Point3D(-4.0f, -8.0f, -12.0f);
        bone_9.travel_max = new CalmeNo.Point3D(8.0f, 12.0f, 2.0f);
        bone_9.link_center = new CalmeNo.Point3D( -24.8f, 27.5f, 73.6f);
        bone_9.weakness = 7f;            
        cf.AddObject("bone_9", bone_9);
        
        Bone bone_10 = new Bone();
        bone_10.travel_min = new CalmeNo.Point3D(-7.0f, -5.0f, -6.0f);
        bone_10.travel_max = new CalmeNo.Point3D(4.0f, 15.0f, 2.0f);
        bone_10.link_center = new CalmeNo.Point3D(18.3f, 31.7f, 54.4f);
        bone_10.weakness = 7f;            
        cf.AddObject("bone_10", bone_10);
                                         
        Bone bone_11 = new Bone();
        bone_11.travel_min = new CalmeNo.Point3D(-4.0f, -5.0f, -6.0f);
        bone_11.travel_max = new CalmeNo.Point3D(7.0f, 15.0f, 2.0f);
        bone_11.link_center = new CalmeNo.Point3D( -17.9f, 31.7f, 54.4f);
        bone_11.weakness = 7f;            
        cf.AddObject("bone_11", bone_11);
                                         
        // From here on link_center z is negative, -55.3 down to -95, while bones 1 to 11 all have
        // positive z, from 53.5 to 92.6; the links added later keep these two groups apart.
        Bone bone_12 = new Bone();
        bone_12.travel_min = new CalmeNo.Point3D(-7.0f, -2.5f, -3.0f);
        bone_12.travel_max = new CalmeNo.Point3D(2.0f, 2.5f, 3.0f);
        bone_12.link_center = new CalmeNo.Point3D(32.0f, 26.3f, -55.3f);
        bone_12.weakness = 7f;            
        cf.AddObject("bone_12", bone_12);
                                         
        Bone bone_13 = new Bone();
        bone_13.travel_min = new CalmeNo.Point3D(-2.0f, -2.5f, -3.0f);
        bone_13.travel_max = new CalmeNo.Point3D(7.0f, 2.5f, 3.0f);
        bone_13.link_center = new CalmeNo.Point3D( -32.0f, 26.3f, -55.3f);
        bone_13.weakness = 7f;            
        cf.AddObject("bone_13", bone_13);
                                         
        Bone bone_14 = new Bone();
        bone_14.travel_min = new CalmeNo.Point3D(-9f, -6f, -2f);
        bone_14.travel_max = new CalmeNo.Point3D(6f, 6f, 12f);
        bone_14.link_center = new CalmeNo.Point3D(30.6f, 26.6f, -79.4f);
        bone_14.weakness = 7f;            
        cf.AddObject("bone_14", bone_14);
                                         
        Bone bone_15 = new Bone();
        bone_15.travel_min = new CalmeNo.Point3D(-6f, -6f, -2f);
        bone_15.travel_max = new CalmeNo.Point3D(9f, 6f, 12f);
        bone_15.link_center = new CalmeNo.Point3D( -30.6f, 26.6f, -79.4f);
        bone_15.weakness = 7f;            
        cf.AddObject("bone_15", bone_15);
                                       
        Bone bone_16 = new Bone();
        bone_16.travel_min = new CalmeNo.Point3D(-9f, -6f, -2f);
        bone_16.travel_max = new CalmeNo.Point3D(5f, 6f, 12f);
        bone_16.link_center = new CalmeNo.Point3D(27.5f, 25.1f, -93.6f);
        bone_16.weakness = 7f;                    
        cf.AddObject("bone_16", bone_16);
                                                
        Bone bone_17 = new Bone();
        bone_17.travel_min = new CalmeNo.Point3D(-5f, -6f, -2f);
        bone_17.travel_max = new CalmeNo.Point3D(9f, 6f, 12f);
        bone_17.link_center = new CalmeNo.Point3D( -27.5f, 25.1f, -93.3f);
        bone_17.weakness = 7f;            
        cf.AddObject("bone_17", bone_17);
                                         
        Bone bone_18 = new Bone();
        bone_18.travel_min = new CalmeNo.Point3D(-7f, -6f, -2f);
        bone_18.travel_max = new CalmeNo.Point3D(7f, 6f, 12f);
        bone_18.link_center = new CalmeNo.Point3D( 0, 24.9f, -95 );
        bone_18.weakness = 7f;            
        cf.AddObject("bone_18", bone_18);
                                         
        Bone bone_19 = new Bone();
        bone_19.travel_min = new CalmeNo.Point3D(-5.0f, -6.0f, -2.0f);
        bone_19.travel_max = new CalmeNo.Point3D(5.0f, 14.0f, 12.0f);
        bone_19.link_center = new CalmeNo.Point3D( 0, 31.4f, -75f);
        bone_19.weakness = 7f;            
        cf.AddObject("bone_19", bone_19);                                
                
    }

    /// <summary>
    /// These two entries land between the bones and the links because make_stock_care_bone_val
    /// calls this second; both use z_scale 0.5, with wheel_lf given 5 and wheel_rf given 4.
    /// </summary>
    private static void add_wheelbones(CValueFileObjectCollection cf)
    {
        cf.AddObject("wheel_lf", new WheelBone(5, 0.5f ));
        cf.AddObject("wheel_rf", new WheelBone(4, 0.5f));        
    }

    /// <summary>
    /// Adds twenty-one BoneLink entries, all under the same name link, so within this code only
    /// their order of addition tells them apart. The first two numbers of each link lie in 1 to 19,
    /// and no link pairs a number from 1 to 11 with one from 12 to 19, so the links form two
    /// separate groups that match the positive-z and negative-z bones. Linear values range from
    /// 0.25 to 0.95 and planar values from 0 to 0.6.
    /// </summary>
    private static void add_bonelinks(CValueFileObjectCollection cf)
    {
        cf.AddObject("link", new BoneLink(2, 1, 0.4f, 0.5f ) );
        cf.AddObject("link", new BoneLink(3, 1, 0.4f, 0.5f ) );
        cf.AddObject("link", new BoneLink(4, 2, 0.65f, 0.5f ) );
        cf.AddObject("link", new BoneLink(5, 3, 0.65f, 0.5f ) );
        cf.AddObject("link", new BoneLink(4, 6, 0.25f, 0.35f ) );
        cf.AddObject("link", new BoneLink(4, 8, 0.4f, 0.5f ) );
        cf.AddObject("link", new BoneLink(5, 7, 0.4f, 0.35f ) );
        cf.AddObject("link", new BoneLink(5, 9, 0.25f, 0.4f ) );
        cf.AddObject("link", new BoneLink(2, 8, 0.95f, 0.25f ) ); 
        cf.AddObject("link", new BoneLink(3, 9, 0.95f, 0.25f ) );
        cf.AddObject("link", new BoneLink(8, 10, 0.95f, 0.5f ) ); 
        cf.AddObject("link", new BoneLink(9, 11, 0.95f, 0.5f ) );                      
        cf.AddObject("link", new BoneLink(12, 14, 0.5f, 0.5f ) );
        cf.AddObject("link", new BoneLink(15, 13, 0.5f, 0.5f ) );
        cf.AddObject("link", new BoneLink(16, 14, 0.5f, 0.5f ) );
        cf.AddObject("link", new BoneLink(17, 15, 0.5f, 0.5f ) );
        cf.AddObject("link", new BoneLink(18, 16, 0.5f, 0.6f ) );
        cf.AddObject("link", new BoneLink(18, 17, 0.5f, 0.6f ) );
        // The three links that end on 19 are the only ones with planar 0; their linear values are
        // 0.3, 0.3 and 0.4.
        cf.AddObject("link", new BoneLink(16, 19, 0.3f, 0f ) );
        cf.AddObject("link", new BoneLink(17, 19, 0.3f, 0f ) );
        cf.AddObject("link", new BoneLink(18, 19, 0.4f, 0f ) );
        
    }
       
    /// <summary>
    /// Creates a fresh collection under the given name and fills it in a fixed order: bones, then
    /// wheel bones, then links. Each call builds new objects, so the stock and pace collections
    /// share no Bone, WheelBone or BoneLink instances.
    /// </summary>
    private static IValueFileObjectCollection make_stock_car_bone_val( string collection_name )
    {
        CValueFileObjectCollection val = new CValueFileObjectCollection(collection_name);
        add_bones(val);
        add_wheelbones(val);
        add_bonelinks(val);
        return val;
    }

    /// <summary>
    /// Both public makers return the same data; only the collection name differs,
    /// stock.car/bone.val here and pacecar.car/bone.val below.
    /// </summary>
    public static IValueFileObjectCollection MakeStockCarBoneVAL()
    {
        return make_stock_car_bone_val("stock.car/bone.val");
    }

    public static IValueFileObjectCollection MakePaceCarBoneVAL()
    {
        return make_stock_car_bone_val("pacecar.car/bone.val");
    }
}
