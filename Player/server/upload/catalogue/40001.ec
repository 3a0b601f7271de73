AssetBundle
ceiling_panel
 ceiling_panel 0.6,0.02,0.6 0,-0.01,0
conchData:ConchData
 boundsMin=-0.3,-0.02,-0.3
 boundsMax=0.3,0,0.3
