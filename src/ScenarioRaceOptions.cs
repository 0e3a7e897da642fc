using PhofPhracturator;
