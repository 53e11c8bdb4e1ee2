{"Name":"Default","Version":"1.0.0","Content":{"Text":"32 antennas"}}
